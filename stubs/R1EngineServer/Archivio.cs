// Stand-in for the R1Engine server's data: what seed.json holds, and what the calls add, in memory only.
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.BL.Contracts.Phygital;
using TelnoVex.R1Engine.BL.Contracts.Voucher;
using TelnoVex.R1Engine.DSP.Contracts.Base;
using TelnoVex.R1Engine.PRM.Contracts.Responses;
using TelnoVex.R1Engine.PRM.Entities.Base;

namespace R1EngineServer
{
    public class Archivio
    {
        // From seed.json
        public string UserName { get; set; }
        public string Password { get; set; }
        public string CompanyKey { get; set; }
        public string Schema { get; set; }
        public short PuntiVisita { get; set; }
        public List<MicroserviceInfoContract> Microservizi { get; set; } = new();
        public List<TipoClienteContract> TipiCliente { get; set; } = new();
        public List<NegozioContract> Negozi { get; set; } = new();
        public List<ArticoloContract> Articoli { get; set; } = new();
        public List<ClusterFidelityContract> Cluster { get; set; } = new();
        public List<MovimentoPremioContract> Premi { get; set; } = new();
        public List<Promozione> Promozioni { get; set; } = new();
        public List<MovimentoPhygitalContract> Movimenti { get; set; } = new();
        public List<AcquistoContract> Acquisti { get; set; } = new();
        public List<FatturaContract> Fatture { get; set; } = new();
        public List<TaxFreeContract> TaxFree { get; set; } = new();
        public List<MovimentoCassaContract> MovimentiCassa { get; set; } = new();
        public List<VoucherContract> Voucher { get; set; } = new();

        // Added by the calls
        public HashSet<string> Token { get; } = new();
        public List<ClienteContract> Clienti { get; } = new();
        public List<FidelityClienteContract> Carte { get; } = new();
        public List<MovimentoFidelityContract> MovimentiFidelity { get; } = new();
        public List<VenditaContract> Vendite { get; } = new();
        public List<Visita> Visite { get; } = new();
        public Dictionary<string, int> Bruciature { get; } = new(StringComparer.OrdinalIgnoreCase);
        public List<BuonoValidoContract> Buoni { get; } = new();
        public HashSet<string> BuoniUsati { get; } = new(StringComparer.OrdinalIgnoreCase);
        public HashSet<string> Letti { get; } = new();
        private int ultimoId = 1000;

        public int NuovoId()
        {
            return ++ultimoId;
        }
    }

    /// <summary>
    /// A rewarded visit, with the id that the day check answers.
    /// </summary>
    public class Visita : DettaglioVisitaResponse
    {
        public int Id { get; set; }
    }
}
