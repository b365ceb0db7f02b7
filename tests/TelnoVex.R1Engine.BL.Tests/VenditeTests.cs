/*
 * Tests how the gateway turns a local Vendita into a server sale: saving, reading and updating
 * server sales, and registering a local sale once together with its points, prize, visit and
 * voucher. It also covers the article and payment lookups that fill the converted fields. Locale
 * builds the local sale, and Dati supplies the extra tables a registration reads: vouchers and the
 * new-customer flag. CartaDalServer gives a card built from a customer as read back from the
 * server. All tests share the Ambiente fixture.
 */
using System.Data;
using System.Net;
using TadOne.BusinessObjects;
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.BL.Enums;
using TelnoVex.R1Engine.PRM.Contracts.Requests;

namespace TelnoVex.R1Engine.BL.Tests
{
    [Collection("R1Engine")]
    public class VenditeTests
    {
        private readonly Ambiente amb;

        public VenditeTests(Ambiente amb)
        {
            this.amb = amb;
        }

        /// <summary>
        /// A local sale of two articles, the first with a 10+10 discount cascade, paid in cash
        /// and by debit card.
        /// </summary>
        private static Vendita Locale(int idLocale, Card card)
        {
            // The header totals agree with the rows and payments: 81 + 69 = 150 for TotSco and
            // TotPag, and the two payments add 100 + 50. CodFidelity is null when no card is
            // given.
            var vendita = new Vendita { ID = idLocale, ID_Locale = idLocale, CodMag = Ambiente.Negozio, NumCas = 1, NumSco = 7, RtType = "V", DatSco = DateTime.Today.AddHours(11),
                TotSco = 150m, TotQta = 2, TotPag = 150m, CodPag = "CCR", DocCur = "EUR", CodFidelity = card?.CardID, CardRef = card };
            // NetRiga 81 follows the cascade: 100 less 10% is 90, and less another 10% is 81. J38
            // expects the 19 difference as the row discount.
            vendita.Righe.Add(new VenditaRiga { ID_Riga = 1, TipRiga = TipoRiga.Vendita, ItemCode = "A001", ItemName = "Camicia lino", IndTag = 2, Barcode = "",
                Qta = 1, PrzLst = 100m, UnitPrice = 100m, ScoRig1 = 10m, ScoRig2 = 10m, NetRiga = 81m, PrcIva = 22m });
            vendita.Righe.Add(new VenditaRiga { ID_Riga = 2, TipRiga = TipoRiga.Vendita, ItemCode = "A002", IndTag = 1, Barcode = "BC-CASSA", Qta = 1, PrzLst = 69m, NetRiga = 69m, PrcIva = 22m });
            vendita.Pagamenti.Add(new VenditaPagamento { CodPag = "CON", Importo = 100m });
            vendita.Pagamenti.Add(new VenditaPagamento { CodPag = "BAN", Importo = 50m });
            return vendita;
        }

        private static DataSet Dati(string buono)
        {
            var dati = new DataSet();
            // J38 reads BuonoID 4 as the voucher's cluster id, along with the 15% discount, and
            // reads NuovoCliente "Y" as a true new-customer flag.
            Ambiente.Tabella(dati, "CLUSTER_BSR", "Codice", "DataInizio", "DataScadenza", "IDNegozio", "ScontoPercentuale", "ScontoValore", "CodicePromozione", "BuonoID")
                .Rows.Add(buono, DateTime.Today, DateTime.Today.AddDays(30), 1, 15m, 0m, "PROMO10", 4);
            Ambiente.Tabella(dati, "TD1_VEN_T", "NuovoCliente").Rows.Add("Y");
            return dati;
        }

        private Card CartaDalServer(string codFidelity)
        {
            // The card is made from the customer as read from the server, so it carries the server
            // id that J38 expects as ClienteID.
            var cliente = amb.NuovoCliente(codFidelity, 2);
            return amb.Gateway.MakeCard(amb.Gateway.ClienteByNumCard<ClienteContract>(cliente.NumCard).contract);
        }

        [Fact]
        public void J35_VenditaSulServer_SalvaLeggiAggiornaECerca()
        {
            var vendita = FidelityTests.Scontrino(0, "", 30m);
            vendita.IdLocale = 3501;
            vendita.Canale = CanaleEnum.Negozio;
            var salvata = amb.Gateway.SaveSale(vendita).contract;
            // Saving assigns the sale id to its rows. The sale is then found by local id, store
            // and channel, and the same key under WEB gives NotFound.
            Assert.Equal(salvata.Id, salvata.Righe.Single().VenditaId);
            salvata.Totale = 25m;
            Assert.True(amb.Gateway.UpdateSale(salvata).httpResult);
            Assert.Equal(25m, amb.Gateway.Sale(salvata.Id).contract.Totale);
            Assert.Equal(salvata.Id, amb.Gateway.GetSale(3501, Ambiente.Negozio, 1, CanaleEnum.Negozio).contract.Id);
            Assert.Equal(HttpStatusCode.NotFound, amb.Gateway.GetSale(3501, Ambiente.Negozio, 1, CanaleEnum.WEB).StatusCode);
            Assert.False(amb.Gateway.Sale(999999).httpResult);
        }

        [Fact]
        public void J36_RegistraVenditaLocale_UnaVoltaSolaConPuntiPremioVisitaEBuono()
        {
            var vendita = Locale(3601, CartaDalServer("FIDJ36"));
            // A prize row for prize 503, which the registration is expected to record as
            // delivered.
            vendita.Righe.Add(new VenditaRiga { ID_Riga = 3, TipRiga = TipoRiga.Premio, ItemCode = "A003", IndTag = 1, Barcode = "", Qta = 1, IdPremio = 503 });

            var id = amb.Gateway.RegistraVendita(vendita, Dati("BSR-J36"));
            Assert.True(id > 0);
            var salvata = amb.Gateway.Sale(id).contract;
            // Row fields come from lookups. A blank barcode takes the article's SKU, a given
            // barcode is kept, and size and season follow the article (see J39). Payment codes CON
            // and BAN become Contanti and Bancomat.
            Assert.Equal(new[] { ("M", "8001234567892", PeriodoEnum.PE), ("S", "BC-CASSA", PeriodoEnum.AI), ("UNICA", "", PeriodoEnum.CO) },
                salvata.Righe.Select(r => (r.Misura, r.SKU, r.Periodo)));
            Assert.Equal(new[] { TipoPagamentoEnum.Contanti, TipoPagamentoEnum.Bancomat }, salvata.Pagamenti.Select(p => p.TipoPagamento));
            Assert.Equal(225m, FidelityTests.Saldo(amb.Gateway.GetTotalePuntiByCodFidelity("FIDJ36")));
            var premio = amb.Gateway.MovimentoPremioByIdVendita(new SearchMovByIdVenditaRequest { IdVendita = id }).contract;
            Assert.Equal((503, StatoPremioEnum.Consegnato), (premio.Id, premio.Stato.Value));
            Assert.True(amb.Gateway.VerificaVisitaInData(new VerificaVisitaInDataRequest { CodFidelity = "FIDJ36", Data = DateTime.Today }).httpResult);
            Assert.Equal(15m, amb.Gateway.RecuperaBuonoValido("BSR-J36").contract.ScontoPercentuale);

            // Registering the same local sale again returns the same id, leaves the points balance
            // unchanged and keeps a single archived sale for local id 3601.
            Assert.Equal(id, amb.Gateway.RegistraVendita(vendita, Dati("BSR-J36")));
            Assert.Equal(225m, FidelityTests.Saldo(amb.Gateway.GetTotalePuntiByCodFidelity("FIDJ36")));
            Assert.Single(amb.Archivio.Vendite, v => v.IdLocale == 3601);

            // A gateway whose sign-in is refused cannot save the sale: -1, not an exception.
            var rifiutato = Ambiente.NuovoGateway();
            Ambiente.Chiama(rifiutato, "Init", amb.Url, amb.Archivio.UserName, "sbagliata", amb.Archivio.CompanyKey, amb.Archivio.Schema, "signin", amb.Database);
            Assert.Equal(-1, Ambiente.Chiama(rifiutato, "RegistraVendita", Locale(3602, null), new DataSet()));
        }

        [Fact]
        public void J37_AggiornaVenditaRegistrata()
        {
            var vendita = Locale(3701, null);
            var id = amb.Gateway.RegistraVendita(vendita, null);
            // Row ids are kept so the test can check that the update changes rows in place.
            var righe = amb.Gateway.Sale(id).contract.Righe.Select(r => r.Id).ToList();

            // OnServer holds the server id the update targets. The new totals must reach both the
            // header and the first row.
            vendita.OnServer = id;
            vendita.TotSco = 140m;
            vendita.Righe[0].NetRiga = 71m;
            Assert.Equal(id, amb.Gateway.AggiornaVendita(vendita));
            var aggiornata = amb.Gateway.Sale(id).contract;
            Assert.Equal((140m, 71m), (aggiornata.Totale, aggiornata.Righe[0].Totale));
            Assert.Equal(righe, aggiornata.Righe.Select(r => r.Id));

            // A row the server copy lacks goes up as a new row; a sale the server lacks gives -1.
            vendita.Righe.Add(new VenditaRiga { ID_Riga = 3, TipRiga = TipoRiga.Vendita, ItemCode = "A003", IndTag = 1, Barcode = "", Qta = 1, NetRiga = 10m });
            Assert.Equal(id, amb.Gateway.AggiornaVendita(vendita));
            var conNuova = amb.Gateway.Sale(id).contract.Righe;
            // The added row becomes the third, and the existing second row keeps its id.
            Assert.Equal((3, righe[1]), (conNuova.Count, conNuova[1].Id));
            vendita.OnServer = 999999;
            Assert.Equal(-1, amb.Gateway.AggiornaVendita(vendita));
        }

        [Fact]
        public void J38_MakeVenditaContract_CampiCalcolati()
        {
            var card = CartaDalServer("FIDJ38");
            var vendita = Locale(3, card);
            // RtType A becomes Annullo, whose base sale id comes from GetBaseIdAnnullato for local
            // id 3 and type A, which gives 7001 in J39. The card code is changed after the sale's
            // own CodFidelity is set, and the contract is expected to take the card's code.
            vendita.RtType = "A";
            vendita.CodFidelity = "FIDJ38";
            card.CardID = "FIDJ38-CARTA";
            // With no payment rows, the contract builds one payment from the header: TotPag 150,
            // code CCR as credit card, currency EUR.
            vendita.Pagamenti.Clear();

            var contratto = amb.Gateway.MakeVenditaContract(vendita, Dati("BSR-J38"));
            Assert.Equal((TipoVenditaEnum.Annullo, (int?)7001, "FIDJ38-CARTA", card.OnServer, 2, true), (contratto.RtType, contratto.BaseVenditaId, contratto.CodFidelity, contratto.ClienteID, contratto.ClusterFidelityID, contratto.NuovoCliente));
            Assert.Equal((2m, CanaleEnum.Negozio, 3), (contratto.TotaleQta, contratto.Canale, contratto.IdLocale));
            var riga = contratto.Righe[0];
            Assert.Equal((19m, 81m, TipoRigaVenditaEnum.Vendita, "Camicia lino", 0), (riga.Sconto, riga.Totale, riga.TipoRiga, riga.Articolo.Descrizione, riga.VenditaId));
            Assert.Equal("Pantalone cotone", contratto.Righe[1].Articolo.Descrizione);
            var pagamento = Assert.Single(contratto.Pagamenti);
            Assert.Equal((150m, TipoPagamentoEnum.CartaCredito, "CCR", "EUR"), (pagamento.Importo, pagamento.TipoPagamento, pagamento.Descrizione, pagamento.Divisa));
            var buono = Assert.Single(contratto.Buoni);
            Assert.Equal(("BSR-J38", 4, 15m, "PROMO10"), (buono.Codice, buono.ClusterID, buono.ScontoPercentuale, buono.CodicePromozione));
            // Without the DataSet, no vouchers are produced.
            Assert.Empty(amb.Gateway.MakeVenditaContract(vendita, null).Buoni);
        }

        [Fact]
        public void J39_LettureDalGestionale()
        {
            // GetSKU treats a space-only barcode as blank and looks up the article and tag
            // instead. It keeps a non-blank barcode as given and returns an empty string for a tag
            // with no entry. GetMisura likewise gives an empty string for an unknown pair.
            Assert.Equal("8001234567892", amb.Gateway.GetSKU(" ", "A001", 2));
            Assert.Equal("BC-CASSA", amb.Gateway.GetSKU("BC-CASSA", "A001", 2));
            Assert.Equal("", amb.Gateway.GetSKU("", "A001", 9));
            Assert.Equal(("M", "UNICA", ""), (amb.Gateway.GetMisura("A001", 2), amb.Gateway.GetMisura("A003", 1), amb.Gateway.GetMisura("A003", 2)));
            // Unknown article codes fall back to CO and unknown payment codes fall back to
            // Contanti, rather than raising an error.
            Assert.Equal(new[] { PeriodoEnum.PE, PeriodoEnum.PE, PeriodoEnum.AI, PeriodoEnum.CO, PeriodoEnum.CO },
                new[] { "A001", "A004", "A002", "A003", "NESSUNO" }.Select(amb.Gateway.GetPeriodo));
            Assert.Equal(new[] { TipoPagamentoEnum.Bancomat, TipoPagamentoEnum.Assegno, TipoPagamentoEnum.Contanti },
                new[] { "BAN", "ASS", "NESSUNO" }.Select(amb.Gateway.GetTipoPagamento));
            // Only some pairs of id and type have a base sale; the other pairs give null.
            Assert.Equal(7001, amb.Gateway.GetBaseIdAnnullato(2, "R"));
            Assert.Equal(7001, amb.Gateway.GetBaseIdAnnullato(3, "A"));
            Assert.Null(amb.Gateway.GetBaseIdAnnullato(1, "A"));
            Assert.Null(amb.Gateway.GetBaseIdAnnullato(2, "V"));
        }

        [Fact]
        public void J40_ConversioniDiCodice()
        {
            // The single-character codes are converted one letter at a time, in order.
            Assert.Equal(new[] { TipoPagamentoEnum.Assegno, TipoPagamentoEnum.CartaCredito, TipoPagamentoEnum.Bancomat, TipoPagamentoEnum.Credito, TipoPagamentoEnum.BuonoPasto, TipoPagamentoEnum.Altro, TipoPagamentoEnum.Contanti },
                "ARBXTZQ".Select(amb.Gateway.GetTipoPagamento));
            // Every TipoRiga value, in enum order, converts to its own type. Because the sequences
            // must match in length, the list also fixes the enum at twelve values.
            Assert.Equal(new[] { TipoRigaVenditaEnum.Vendita, TipoRigaVenditaEnum.Reso, TipoRigaVenditaEnum.Acconto, TipoRigaVenditaEnum.Rimborso, TipoRigaVenditaEnum.Buono, TipoRigaVenditaEnum.Testo,
                    TipoRigaVenditaEnum.Omaggio, TipoRigaVenditaEnum.Promozione, TipoRigaVenditaEnum.Premio, TipoRigaVenditaEnum.ResoOmaggio, TipoRigaVenditaEnum.ResoPremio, TipoRigaVenditaEnum.Campione },
                Enum.GetValues<TipoRiga>().Select(R1EngineGatewayAPI.ConvertiTipoRiga));
        }
    }
}
