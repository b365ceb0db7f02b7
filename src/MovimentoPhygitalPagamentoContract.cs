/*
 * One payment of a phygital movement, tied to its sale by VenditaId, with payment type,
 * description, amount and currency code.
 */
using TelnoVex.R1Engine.BL.Enums;

namespace TelnoVex.R1Engine.BL.Contracts
{
    public class MovimentoPhygitalPagamentoContract : ContractBase
    {
        public int VenditaId { get; set; }

        public TipoPagamentoEnum TipoPagamento { get; set; }

        public string Descrizione { get; set; }

        public decimal Importo { get; set; }

        public string Divisa { get; set; }
    }
}
