/*
 * Tests the promotion side of the gateway: promotions by code, rewarded visits, burn codes and
 * retail vouchers carried by sales. All tests share the Ambiente fixture of the R1Engine
 * collection, so each test uses its own sale ids, card codes and voucher codes. Sales come from
 * FidelityTests.Scontrino and are sent through RegistraVendita. The lookup calls then read back
 * what those sales recorded.
 */
using System.Net;
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.BL.Enums;
using TelnoVex.R1Engine.PRM.Contracts.Clusters.VisitaPremiata;
using TelnoVex.R1Engine.PRM.Contracts.Requests;

namespace TelnoVex.R1Engine.BL.Tests
{
    [Collection("R1Engine")]
    public class PromozioniTests
    {
        private readonly Ambiente amb;

        public PromozioniTests(Ambiente amb)
        {
            this.amb = amb;
        }

        /// <summary>
        /// Builds a 50.00 sale with no card code whose first row carries the burn code and the
        /// spent voucher code. When buonoEmesso is not null, the sale also issues a 10% voucher
        /// under PROMO10, valid from today for 30 days.
        /// </summary>
        private static VenditaContract ConBruciaturaEBuono(int id, string bruciatura, string buonoEmesso, string buonoUsato = null)
        {
            var vendita = FidelityTests.Scontrino(id, "", 50m);
            vendita.Righe[0].CodiceBruciatura = bruciatura;
            vendita.Righe[0].CodiceBuono = buonoUsato;
            if (buonoEmesso != null)
                vendita.Buoni.Add(new BuonoRetailContract { Codice = buonoEmesso, CodicePromozione = "PROMO10", InizioValidita = DateTime.Today, FineValidita = DateTime.Today.AddDays(30), ScontoPercentuale = 10m });
            return vendita;
        }

        [Fact]
        public void J30_PromozionePerCodice()
        {
            var promozione = amb.Gateway.GetPromozioneByCode("PROMO10").contract;
            Assert.Equal((1, new DateTime(2026, 12, 31)), (promozione.Id, promozione.DataFine));
            // An unknown promotion code gives a false httpResult rather than an exception.
            Assert.False(amb.Gateway.GetPromozioneByCode("PROMO99").httpResult);
        }

        [Fact]
        public void J31_VisitePremiate_RegistrazioneGiornoPeriodoERiepilogo()
        {
            amb.NuovoCliente("FIDJ31");
            // The first receipt of a new card is a first visit with purchase, worth 5 points. The
            // later -20 return in store NEG02 is neither a first visit nor a visit with purchase.
            // A card code that has no customer gives BadRequest.
            var prima = amb.Gateway.RegistraVisitaPremiata(FidelityTests.Scontrino(3101, "FIDJ31", 20m)).contract;
            Assert.Equal((true, true, (short)5, OperazioneCausaleEnum.Aggiungi), (prima.PrimaVisita, prima.ConAcquisto, prima.Punti, prima.Causale));
            var seconda = amb.Gateway.RegistraVisitaPremiata(FidelityTests.Scontrino(3102, "FIDJ31", -20m, "NEG02", TipoRigaVenditaEnum.Reso)).contract;
            Assert.Equal((false, false), (seconda.PrimaVisita, seconda.ConAcquisto));
            Assert.Equal(HttpStatusCode.BadRequest, amb.Gateway.RegistraVisitaPremiata(FidelityTests.Scontrino(3103, "NESSUNA", 1m)).StatusCode);

            Assert.False(string.IsNullOrEmpty(amb.Gateway.VerificaVisitaInData(new VerificaVisitaInDataRequest { CodFidelity = "FIDJ31", Data = DateTime.Today }).contract));
            // Visits exist only for today, so a check for yesterday gives NotFound. A week ending
            // today lists both stores in order, while a week ending yesterday is empty.
            Assert.Equal(HttpStatusCode.NotFound, amb.Gateway.VerificaVisitaInData(new VerificaVisitaInDataRequest { CodFidelity = "FIDJ31", Data = DateTime.Today.AddDays(-1) }).StatusCode);
            var periodo = amb.Gateway.VisitePremiateNelPeriodo(new VisiteNelPeriodoRequest { CodFidelity = "FIDJ31", DataDa = DateTime.Today.AddDays(-7), DataA = DateTime.Today }).contract;
            Assert.Equal(new[] { "NEG01", "NEG02" }, periodo.Select(v => v.CodiceNegozio));
            Assert.Empty(amb.Gateway.VisitePremiateNelPeriodo(new VisiteNelPeriodoRequest { CodFidelity = "FIDJ31", DataDa = DateTime.Today.AddDays(-7), DataA = DateTime.Today.AddDays(-1) }).contract);
            var riepilogo = amb.Gateway.RiepilogoVisitePremiate(new RiepilogoVisitaPremiataRequest { CodFidelity = "FIDJ31" }).contract;
            // The return counts as a visit in NEG02 but not as a visit with purchase.
            Assert.Equal(new[] { ("NEG01", 1, 1), ("NEG02", 1, 0) }, riepilogo.Select(r => (r.CodiceNegozio, r.NumeroVisite, r.NumeroVisiteConAcquisto)));
        }

        [Fact]
        public void J32_RegistraVendita_BruciaturaUsataBuonoEmessoELaStessaBruciaturaRifiutata()
        {
            var vendita = ConBruciaturaEBuono(3201, "CART-J32", "BUONO-J32");
            Assert.True(amb.Gateway.RegistraVendita(vendita).httpResult);
            // Sending the same sale a second time is still accepted, and the burn code stays bound
            // to sale 3201.
            Assert.True(amb.Gateway.RegistraVendita(vendita).httpResult);
            Assert.Equal(3201, amb.Gateway.VerificaCodiceBruciatura("CART-J32").contract.IdVendita);
            Assert.Equal(10m, amb.Gateway.RecuperaBuonoValido("BUONO-J32").contract.ScontoPercentuale);

            // A second sale reusing the burn code is refused, with a single validation result on
            // CodiceBruciatura. The voucher it tried to spend stays valid, so the rejected sale
            // consumed nothing.
            var altra = amb.Gateway.RegistraVendita(ConBruciaturaEBuono(3202, "CART-J32", null, "BUONO-J32"));
            Assert.Equal(HttpStatusCode.BadRequest, altra.StatusCode);
            Assert.Equal("CodiceBruciatura", Assert.Single(altra.ValidationResults).MemberName);
            Assert.True(amb.Gateway.RecuperaBuonoValido("BUONO-J32").httpResult);
        }

        [Fact]
        public void J33_BuonoValido_SoloNellaValiditaENonUsato()
        {
            var scaduto = ConBruciaturaEBuono(3301, null, "BUONO-J33-SCADUTO");
            scaduto.Buoni[0].FineValidita = DateTime.Today.AddDays(-1);
            scaduto.Buoni.Add(new BuonoRetailContract { Codice = "BUONO-J33", InizioValidita = DateTime.Today.AddDays(-3), FineValidita = DateTime.Today });
            amb.Gateway.RegistraVendita(scaduto);
            // A voucher that ended yesterday is not found, but one ending today still is, so the
            // end day itself counts as valid.
            Assert.False(amb.Gateway.RecuperaBuonoValido("BUONO-J33-SCADUTO").httpResult);
            Assert.Equal(DateTime.Today, amb.Gateway.RecuperaBuonoValido("BUONO-J33").contract.FineValidita);

            amb.Gateway.RegistraVendita(ConBruciaturaEBuono(3302, null, null, "BUONO-J33"));
            // Once a sale spends BUONO-J33, the voucher is no longer valid and the lookup gives
            // NotFound.
            Assert.Equal(HttpStatusCode.NotFound, amb.Gateway.RecuperaBuonoValido("BUONO-J33").StatusCode);
        }

        [Fact]
        public void J34_VerificaCodiceBruciatura()
        {
            // An unused burn code is not an error: the lookup echoes the code with Utilizzato
            // false and no sale id.
            var libero = amb.Gateway.VerificaCodiceBruciatura("CART-J34").contract;
            Assert.Equal(("CART-J34", false, (int?)null), (libero.Codice, libero.Utilizzato, libero.IdVendita));
            amb.Gateway.RegistraVendita(ConBruciaturaEBuono(3401, "CART-J34", null));
            var usato = amb.Gateway.VerificaCodiceBruciatura("CART-J34").contract;
            Assert.Equal((true, (int?)3401), (usato.Utilizzato, usato.IdVendita));
        }
    }
}
