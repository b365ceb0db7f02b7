/*
 * Tests voucher issue, lookup, redemption and cancellation through the gateway. Emetti issues a
 * 100.00 gift card paid in cash, and Riscossione builds a redemption dated today against a sale.
 * The tests then check the remaining balance through the info calls. Vouchers 51 and WEB-GC-53 are
 * not issued here; they come from the data of the shared Ambiente fixture.
 */
using System.Net;
using TelnoVex.R1Engine.BL.Contracts.Voucher;
using TelnoVex.R1Engine.BL.Enums;

namespace TelnoVex.R1Engine.BL.Tests
{
    [Collection("R1Engine")]
    public class VoucherTests
    {
        private readonly Ambiente amb;

        public VoucherTests(Ambiente amb)
        {
            this.amb = amb;
        }

        private VoucherInfoResponse Emetti(string customId, decimal importo = 100m)
        {
            // The single cash payment equals the amount, so the issue is fully paid.
            var richiesta = new VoucherEmessoRequest { CustomID = customId, Importo = importo, CodiceNegozio = Ambiente.Negozio, Canale = CanaleEnum.Negozio, Nome = "Irene", Cognome = "Costa", DataEmissione = DateTime.Today, Descrizione = "Gift card" };
            richiesta.Pagamenti.Add(new PagamentoRequest { CodicePagamento = "CON", Importo = importo, Tipo = TipoPagamentoEnum.Contanti });
            return amb.Gateway.EmettiVoucher(richiesta).contract;
        }

        private VoucherRiscossoRequest Riscossione(string customId, decimal importo)
        {
            return new VoucherRiscossoRequest { CustomID = customId, Importo = importo, CodiceNegozio = Ambiente.Negozio, Data = DateTime.Today, TipoDocumentoUtilizzo = TipoDocumentoUtilizzoEnum.Vendita };
        }

        [Fact]
        public void J41_InfoVoucherPerIdEPerCustomId()
        {
            var info = amb.Gateway.GetVoucherInfoByID(51).contract;
            // Cliente is the holder's full name. An unknown id gives NotFound, and an unknown
            // custom id gives a false httpResult.
            Assert.Equal(("WEB-GC-51", 50m, 50m, "Luca Bianchi"), (info.CustomID, info.Importo, info.Residuo, info.Cliente));
            Assert.Equal(25m, amb.Gateway.GetVoucherInfoByCustomID("WEB-GC-53").contract.Residuo);
            Assert.Equal(HttpStatusCode.NotFound, amb.Gateway.GetVoucherInfoByID(999).StatusCode);
            Assert.False(amb.Gateway.GetVoucherInfoByCustomID("NESSUNO").httpResult);
        }

        [Fact]
        public void J42_EmettiVoucher()
        {
            var cliente = amb.NuovoCliente("FIDJ42");
            var richiesta = new VoucherEmessoRequest { CustomID = "GC-J42", Importo = 80m, NumCard = cliente.NumCard, Nome = "Mario", Cognome = "Rossi", CodiceNegozio = Ambiente.Negozio, DataEmissione = DateTime.Today };
            var emesso = amb.Gateway.EmettiVoucher(richiesta).contract;
            // A new gift card starts with Residuo equal to Importo, joins first and last name into
            // Cliente, and expires one year after the issue date.
            Assert.Equal(("GC-J42", TipoVoucherEnum.GiftCard, 80m, 80m, cliente.NumCard, "Mario Rossi"), (emesso.CustomID, emesso.Tipo, emesso.Importo, emesso.Residuo, emesso.NumCard, emesso.Cliente));
            Assert.Equal(DateTime.Today.AddYears(1), emesso.DataScadenza);
            Assert.Equal(80m, amb.Gateway.GetVoucherInfoByCustomID("GC-J42").contract.Residuo);

            // A repeated custom id is refused, and so is a zero amount even under a new id.
            Assert.Equal(HttpStatusCode.BadRequest, amb.Gateway.EmettiVoucher(richiesta).StatusCode);
            richiesta.CustomID = "GC-J42-ZERO";
            richiesta.Importo = 0m;
            Assert.Equal(HttpStatusCode.BadRequest, amb.Gateway.EmettiVoucher(richiesta).StatusCode);
        }

        [Fact]
        public void J43_RiscuotiVoucher_NonOltreIlResiduo()
        {
            Emetti("GC-J43");
            // A successful redemption returns an empty list of messages and lowers Residuo: 100
            // less 30 leaves 70.
            var riscosso = amb.Gateway.RiscuotiVoucher(Riscossione("GC-J43", 30m));
            Assert.True(riscosso.httpResult);
            Assert.Empty(riscosso.contract);
            var info = amb.Gateway.GetVoucherInfoByCustomID("GC-J43").contract;
            Assert.Equal((100m, 70m), (info.Importo, info.Residuo));

            // Redeeming one cent more than the 70 left is refused with one validation result.
            // Exactly 70 is accepted and leaves 0.
            var oltre = amb.Gateway.RiscuotiVoucher(Riscossione("GC-J43", 70.01m));
            Assert.Equal(HttpStatusCode.BadRequest, oltre.StatusCode);
            Assert.Single(oltre.ValidationResults);
            Assert.True(amb.Gateway.RiscuotiVoucher(Riscossione("GC-J43", 70m)).httpResult);
            Assert.Equal(0m, amb.Gateway.GetVoucherInfoByCustomID("GC-J43").contract.Residuo);
            // A redemption of the fixture voucher dated far ahead fails, as does one for an
            // unknown custom id.
            var scaduto = Riscossione("WEB-GC-53", 1m);
            scaduto.Data = new DateTime(2027, 12, 3);
            Assert.False(amb.Gateway.RiscuotiVoucher(scaduto).httpResult);
            Assert.False(amb.Gateway.RiscuotiVoucher(Riscossione("NESSUNO", 1m)).httpResult);
        }

        [Fact]
        public void J44_AnnullaVoucher_PoiNonSiRiscuote()
        {
            Emetti("GC-J44");
            var annullato = amb.Gateway.AnnullaVoucher("GC-J44");
            Assert.True(annullato.httpResult);
            // A cancelled voucher can no longer be redeemed, and cancelling an unknown one gives
            // NotFound.
            Assert.Equal(HttpStatusCode.BadRequest, amb.Gateway.RiscuotiVoucher(Riscossione("GC-J44", 10m)).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, amb.Gateway.AnnullaVoucher("NESSUNO").StatusCode);
        }
    }
}
