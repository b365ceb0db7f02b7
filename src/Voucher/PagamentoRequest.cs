/*
 * Carries one payment inside VoucherEmessoRequest, with the same code, amount, currency, exchange
 * and POS fields as PagamentoMovimentoContract. Data and Tipo are nullable so a caller may omit
 * them, and there is no NumCassa, Negozio or VoidDate.
 */
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.BL.Enums;
using System;

namespace TelnoVex.R1Engine.BL.Contracts.Voucher
{
  public class PagamentoRequest
  {
    public string CodicePagamento { get; set; }
    public decimal Importo { get; set; }
    public string CodiceDivisa { get; set; }
    public decimal CambioInDivisa { get; set; }
    public decimal ImportoInDivisa { get; set; }
    public DateTime? Data { get; set; }
    public TipoPagamentoEnum? Tipo { get; set; }

    public string PosSTAN { get; set; }
    public string PosTid { get; set; }
    public string PosOpn { get; set; }
    public string PosCardId { get; set; }
    public string PosPAN { get; set; }
    public string PosAcqid { get; set; }
    public string PosOpnV { get; set; }
    public string PosSTANV { get; set; }
  }
}
