/*
 * Tests fidelity cards, points and prizes on the shared server. Sales come from Scontrino,
 * NuovoCliente on the fixture creates the customer for each card code, and balances are read
 * through Saldo. Each test uses its own card codes and sale ids, since all tests share one server.
 */
using System.Net;
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.BL.Enums;

namespace TelnoVex.R1Engine.BL.Tests
{
    [Collection("R1Engine")]
    public class FidelityTests
    {
        private readonly Ambiente amb;

        public FidelityTests(Ambiente amb)
        {
            this.amb = amb;
        }

        /// <summary>
        /// Builds a sale at the given store, register 1, today at a fixed hour, with one A001 line
        /// whose total equals the sale total; tipoRiga lets prize sales be built.
        /// </summary>
        public static VenditaContract Scontrino(int id, string codFidelity, decimal totale, string negozio = Ambiente.Negozio, TipoRigaVenditaEnum tipoRiga = TipoRigaVenditaEnum.Vendita)
        {
            var vendita = new VenditaContract { Id = id, CodFidelity = codFidelity, Totale = totale, Negozio = negozio, NumCassa = 1, Data = DateTime.Today.AddHours(10) };
            vendita.Righe.Add(new VenditaRigaContract { NumeroRiga = 1, TipoRiga = tipoRiga, CodiceArticolo = "A001", Totale = totale });
            return vendita;
        }

        /// <summary>
        /// The balance the server answers as a JSON number, which the raw Get hands on as text.
        /// </summary>
        public static decimal Saldo(ContractResult<object> risultato)
        {
            // Invariant culture parses the decimal point the same way whatever the machine's
            // locale.
            return decimal.Parse((string)risultato.contract, System.Globalization.CultureInfo.InvariantCulture);
        }

        [Fact]
        public void J14_CartaPerCodiceESalvataggio()
        {
            var salvata = amb.Gateway.SaveFidelity(new FidelityClienteContract { CodFidelity = "FIDJ14", ClusterId = 2, Attivo = true });
            Assert.True(salvata.contract.Id > 0);
            var letta = amb.Gateway.FidelityByCode<FidelityClienteContract>("FIDJ14").contract;
            Assert.Equal((salvata.contract.Id, 2), (letta.Id, letta.ClusterId));
            // A second save of the same code is refused with 400; an unknown code gives a failed
            // lookup.
            Assert.Equal(HttpStatusCode.BadRequest, amb.Gateway.SaveFidelity(new FidelityClienteContract { CodFidelity = "FIDJ14" }).StatusCode);
            Assert.False(amb.Gateway.FidelityByCode<FidelityClienteContract>("FIDJ14X").httpResult);
        }

        [Fact]
        public void J15_ListaClusterFidelity()
        {
            var cluster = amb.Gateway.GetListaClusterFidelity().contract;
            Assert.Equal(1.5m, cluster.Single(c => c.Descrizione == "Gold").Moltiplicatore);
        }

        [Fact]
        public void J16_SaldoPuntiPerCodiceEPerNumeroCarta()
        {
            var cliente = amb.NuovoCliente("FIDJ16", 2);
            amb.Gateway.CalculatePoints(Scontrino(1601, "FIDJ16", 99.90m));
            amb.Gateway.CalculatePoints(Scontrino(1602, "FIDJ16", 10m));
            // Both sales add to one balance, which reads the same by code and by card number.
            Assert.Equal(164m, Saldo(amb.Gateway.GetTotalePuntiByCodFidelity("FIDJ16")));
            Assert.Equal(164m, Saldo(amb.Gateway.GetTotalePuntiByNumCard(cliente.NumCard)));
            // An unknown card number gives a zero balance, not a failure.
            Assert.Equal(0m, Saldo(amb.Gateway.GetTotalePuntiByNumCard(1)));
        }

        [Fact]
        public void J17_PuntiDiUnaVendita_RegistratiSoloDaCalculatePoints()
        {
            amb.NuovoCliente("FIDJ17", 1);
            var vendita = Scontrino(1701, "FIDJ17", 40.75m);
            // The sale names cluster 2, and the added text line of total 0 must not count toward
            // points.
            vendita.ClusterFidelityID = 2;
            vendita.Righe.Add(new VenditaRigaContract { NumeroRiga = 2, TipoRiga = TipoRigaVenditaEnum.Testo, Totale = 0 });

            // OnlyCalculatePoints only computes: the balance stays 0 until CalculatePoints records
            // the same 61.
            var calcolo = amb.Gateway.OnlyCalculatePoints(vendita);
            Assert.Equal((61m, TipoMovimentoFidelityEnum.Entrata), (calcolo.contract.Punti, calcolo.contract.Tipo.Value));
            Assert.Equal(0m, Saldo(amb.Gateway.GetTotalePuntiByCodFidelity("FIDJ17")));
            Assert.Equal(61m, amb.Gateway.CalculatePoints(vendita).contract.Punti);
            Assert.Equal(61m, Saldo(amb.Gateway.GetTotalePuntiByCodFidelity("FIDJ17")));

            var valutazione = amb.Gateway.ValutaPuntiFidelity(vendita).contract.PuntiPromozioni.Single();
            // The 61 fits 40.75 times the 1.5 multiplier, 61.125, with the fraction dropped; only
            // the A001 line is evaluated.
            Assert.Equal((2, 1.5m, 61m), (valutazione.ClusterId, valutazione.Moltiplicatore, valutazione.Punti));
            var riga = Assert.Single(valutazione.Righe);
            Assert.Equal((1, "A001", 40.75m), (riga.NumeroRiga, riga.CodiceArticolo, riga.Importo));
            // A card code with no fidelity card gives 400.
            Assert.Equal(HttpStatusCode.BadRequest, amb.Gateway.CalculatePoints(Scontrino(1702, "NESSUNA", 5m)).StatusCode);
        }

        [Fact]
        public void J18_MovimentiFidelityPerVenditaCodiceENumeroCarta()
        {
            var cliente = amb.NuovoCliente("FIDJ18", 1);
            amb.Gateway.CalculatePoints(Scontrino(1801, "FIDJ18", 30m));
            // A negative total records an Uscita movement with negative points.
            amb.Gateway.CalculatePoints(Scontrino(1802, "FIDJ18", -12m));

            var perVendita = amb.Gateway.MovimentoFidelityByIdVendita(new SearchMovByIdVenditaRequest { IdVendita = 1802 }).contract;
            Assert.Equal((-12m, TipoMovimentoFidelityEnum.Uscita, "FIDJ18"), (perVendita.Punti, perVendita.Tipo.Value, perVendita.Fidelity.CodFidelity));
            // Listing by code or by card number returns both sales in order; an unknown sale id
            // fails.
            Assert.Equal(new[] { 1801, 1802 }, amb.Gateway.MovimentiFidelityByCodFidelity("FIDJ18").ContractSearchResponse.Results.Select(m => m.IdVendita));
            Assert.Equal(new[] { 1801, 1802 }, amb.Gateway.MovimentiFidelityByNumCard(cliente.NumCard).ContractSearchResponse.Results.Select(m => m.IdVendita));
            Assert.False(amb.Gateway.MovimentoFidelityByIdVendita(new SearchMovByIdVenditaRequest { IdVendita = 1899 }).httpResult);
        }

        [Fact]
        public void J19_MovimentiPremiPerCodiceNumeroCartaEVendita()
        {
            var cliente = amb.NuovoCliente("FIDJ19");
            // Prize 502 is expected to be linked to FIDJ19 already, and is found by code and by
            // card number.
            Assert.Equal(502, amb.Gateway.MovimentiPremiByCodFidelity("FIDJ19").ContractSearchResponse.Results.Single().Id);
            Assert.Equal(502, amb.Gateway.MovimentiPremiByNumCard(cliente.NumCard).ContractSearchResponse.Results.Single().Id);
            var richiesta = new SearchMovByIdVenditaRequest { IdVendita = 1901 };
            // Before delivery no prize is tied to sale 1901, so the lookup gives 404.
            Assert.Equal(HttpStatusCode.NotFound, amb.Gateway.MovimentoPremioByIdVendita(richiesta).StatusCode);

            amb.Gateway.ConsegnaPremio(new GestionePremioContract { IdVendita = 1901, DataEvento = DateTime.Today, IdPremi = new List<int> { 502 } });
            // Delivering prize 502 with sale 1901 ties the two, so the lookup now finds it.
            Assert.Equal(502, amb.Gateway.MovimentoPremioByIdVendita(richiesta).contract.Id);
        }

        [Fact]
        public void J20_ConsegnaPremio_UnPremioGiaConsegnatoRifiutato()
        {
            var vendita = Scontrino(2001, "FIDJ20", 0m, tipoRiga: TipoRigaVenditaEnum.Premio);
            vendita.Righe[0].PremioId = 504;
            // The prize line makes MakeConsegnaPremioContract return a delivery request for prize
            // 504.
            var ritiro = amb.Gateway.MakeConsegnaPremioContract(vendita);
            ritiro.Note = "ritirato in cassa";

            var consegnato = amb.Gateway.ConsegnaPremio(ritiro).contract.Single();
            // Delivery marks the prize Consegnato with the sale as pickup, keeps the note and
            // takes the sale date as pickup date.
            Assert.Equal((504, StatoPremioEnum.Consegnato, 2001, "ritirato in cassa"), (consegnato.Id, consegnato.Stato.Value, consegnato.IdVenditaRitiro.Value, consegnato.Note));
            Assert.Equal(vendita.Data, consegnato.DataRitiroPremio);
            // Delivering the same prize again is refused with 400 and one validation result.
            var ancora = amb.Gateway.ConsegnaPremio(ritiro);
            Assert.Equal(HttpStatusCode.BadRequest, ancora.StatusCode);
            Assert.Single(ancora.ValidationResults);
        }

        [Fact]
        public void J20_MakeConsegnaPremioContract_NullSenzaPremiEIdDistinti()
        {
            var senzaPremi = Scontrino(2002, "FIDJ20", 10m);
            // A sale without prize ids gives null.
            Assert.Null(amb.Gateway.MakeConsegnaPremioContract(senzaPremi));

            var vendita = Scontrino(2003, "FIDJ20", 10m);
            vendita.Righe[0].PremioId = 7;
            vendita.Righe.Add(new VenditaRigaContract { TipoRiga = TipoRigaVenditaEnum.Premio, PremioId = 7 });
            vendita.Righe.Add(new VenditaRigaContract { TipoRiga = TipoRigaVenditaEnum.Premio, PremioId = 8 });
            vendita.Righe.Add(new VenditaRigaContract { TipoRiga = TipoRigaVenditaEnum.Omaggio, PremioId = 9 });
            var ritiro = amb.Gateway.MakeConsegnaPremioContract(vendita);
            // The request carries the sale id and date and an empty note.
            Assert.Equal((2003, vendita.Data, ""), (ritiro.IdVendita.Value, ritiro.DataEvento.Value, ritiro.Note));
            // Prize id 7 appears twice and 9 sits on an Omaggio line; the expected list has each
            // id once and leaves 9 out.
            Assert.Equal(new[] { 7, 8 }, ritiro.IdPremi);
        }
    }
}
