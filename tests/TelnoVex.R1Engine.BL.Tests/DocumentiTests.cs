/*
 * Walks each Phygital document queue of the shared server: movements, purchases, invoices,
 * tax-free documents, cash movements and vouchers. Each test hands Coda the list and mark calls
 * for one kind, the ids expected for the fixture store and the id to mark. J24 also closes a
 * movement.
 */
using System.Net;
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.BL.Contracts.Phygital;

namespace TelnoVex.R1Engine.BL.Tests
{
    [Collection("R1Engine")]
    public class DocumentiTests
    {
        private readonly Ambiente amb;

        public DocumentiTests(Ambiente amb)
        {
            this.amb = amb;
        }

        /// <summary>
        /// The queue lists only the store's unread documents (from seed.json), and the one marked
        /// read leaves it.
        /// </summary>
        private static void Coda<T>(Func<string, ContractResult<List<T>>> nonLetti, Action<int> smarca, Func<T, int> id, int[] delNegozio, int letto)
        {
            // Listing, marking and listing again must happen in this order; the second list must
            // equal the first minus the marked id.
            Assert.Equal(delNegozio, nonLetti(Ambiente.Negozio).contract.Select(id));
            smarca(letto);
            Assert.Equal(delNegozio.Where(d => d != letto), nonLetti(Ambiente.Negozio).contract.Select(id));
        }

        [Fact]
        public void J24_MovimentiNonLettiSmarcaEChiusura()
        {
            Coda(amb.Gateway.GetMovimentiPhygital, id => Assert.Equal(1, amb.Gateway.SmarcaMovimentoPhygital(id).contract.Id), m => m.Id, new[] { 1, 2 }, 1);
            // NEG02 has its own queue, holding only movement 3.
            Assert.Equal(3, amb.Gateway.GetMovimentiPhygital("NEG02").contract.Single().Id);

            var chiusura = new ChiudiMovimentoPhygitalContract { Id = 2, DataChiusura = DateTime.Today, ChiusuraId = "CH-2" };
            var chiuso = amb.Gateway.ChiudiMovimentoPhygital(chiusura);
            // A first close succeeds with an empty list; closing again gives 400, and an unknown
            // id gives 404.
            Assert.True(chiuso.httpResult);
            Assert.Empty(chiuso.contract);
            Assert.Equal(HttpStatusCode.BadRequest, amb.Gateway.ChiudiMovimentoPhygital(chiusura).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, amb.Gateway.ChiudiMovimentoPhygital(new ChiudiMovimentoPhygitalContract { Id = 99 }).StatusCode);
        }

        [Fact]
        public void J25_AcquistiNonLettiESmarca()
        {
            Coda(amb.Gateway.GetAcquistiPhygital, id => Assert.Equal(11, amb.Gateway.SmarcaAcquistoPhygital(id).contract.Id), a => a.Id, new[] { 11, 12 }, 11);
            Assert.Equal(HttpStatusCode.NotFound, amb.Gateway.SmarcaAcquistoPhygital(99).StatusCode);
        }

        [Fact]
        public void J26_FattureNonLetteESmarca()
        {
            // Marking 22, the later id, checks that an element other than the first can leave the
            // queue.
            Coda(amb.Gateway.GetFatturePhygital, id => Assert.Equal(22, amb.Gateway.SmarcaFatturaPhygital(id).contract.Id), f => f.Id, new[] { 21, 22 }, 22);
        }

        [Fact]
        public void J27_TaxFreeNonLettiESmarca()
        {
            Coda(amb.Gateway.GetTaxFreePhygital, id => Assert.Equal(31, amb.Gateway.SmarcaTaxFreePhygital(id).contract.Id), t => t.Id, new[] { 31, 32 }, 31);
        }

        [Fact]
        public void J28_MovimentiCassaNonLettiESmarca()
        {
            // These mark methods are passed as they are, so no returned id is checked here.
            Coda(amb.Gateway.GetMovimentiCassaPhygital, amb.Gateway.SmarcaMovimentoCassaPhygital, m => m.Id, new[] { 41, 42 }, 42);
        }

        [Fact]
        public void J29_VoucherNonLettiESmarca()
        {
            Coda(amb.Gateway.GetVouchersPhygital, amb.Gateway.SmarcaVoucherByPhygital, v => v.Id, new[] { 51 }, 51);
        }
    }
}
