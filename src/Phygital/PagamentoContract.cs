/*
 * Holds one payment within a Phygital document: a payment code, amount, currency with exchange
 * rate and converted amount, an optional voucher code, POS terminal data and an optional void
 * date.
 */
using TelnoVex.R1Engine.BL.Enums;
using System;

namespace TelnoVex.R1Engine.BL.Contracts.Phygital
{
  public class PagamentoContract
  {
    public string CodicePagamento { get; set; }
    public decimal Importo { get; set; }
    public string CodiceDivisa { get; set; }
    /// <summary>
    /// ImportoInDivisa is stored alongside CambioInDivisa and Importo rather than computed from
    /// them, so the caller sets all three consistently.
    /// </summary>
    public decimal CambioInDivisa { get; set; }
    public decimal ImportoInDivisa { get; set; }
    public DateTime Data { get; set; }
    public string CodiceVoucher { get; set; }

    public string PosSTAN { get; set; }
    public string PosTid { get; set; }
    public string PosOpn { get; set; }
    public string PosCardId { get; set; }
    public string PosPAN { get; set; }
    public string PosAcqid { get; set; }
    public string PosOpnV { get; set; }
    public string PosSTANV { get; set; }
    /// <summary>
    /// VoidDate is the only nullable date; Data is not nullable and reads DateTime.MinValue when
    /// unset.
    /// </summary>
    public DateTime? VoidDate { get; set; }
  }
}
