/*
 * Records one payment on a sale, linked by VenditaId, with its TipoPagamentoEnum kind, amount and
 * currency, as properties over ContractBase.
 */
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.BL.Enums;

namespace TelnoVex.R1Engine.BL.Contracts
{
  public class PagamentoVenditaContract : ContractBase
  {
    public int VenditaId { get; set; }
    public TipoPagamentoEnum TipoPagamento { get; set; }
    public string Descrizione { get; set; }
    public decimal Importo { get; set; }
    public string Divisa { get; set; }
  }
}
