/*
 * Records one movement on a voucher over ContractBase: amount, shop, user, date, channel, the
 * payments behind it and, through DocumentoGUID and TipoDocumentoUtilizzo, the document it was
 * used in. PagamentoMovimentoContract is the payment item, adding NumCassa, Negozio and a
 * TipoPagamentoEnum to the fields of PagamentoContract. The constructor creates Pagamenti empty.
 */
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.BL.Enums;
using System;
using System.Collections.Generic;

namespace TelnoVex.R1Engine.BL.Contracts.Voucher
{
  public class MovimentoVoucherContract : ContractBase
  {
    public decimal Importo { get; set; }
    public string CodiceNegozio { get; set; }
    public string Note { get; set; }
    public string UserCode { get; set; }
    public string UserName { get; set; }
    public DateTime Data { get; set; }
    public List<PagamentoMovimentoContract> Pagamenti { get; set; }
    public CanaleEnum Canale { get; set; }
    public string GUID { get; set; }
    public string DocumentoGUID { get; set; }
    /// <summary>
    /// Nullable here, so a movement with no linked document can leave it null, while
    /// VoucherRiscossoRequest always carries a value.
    /// </summary>
    public TipoDocumentoUtilizzoEnum? TipoDocumentoUtilizzo { get; set; }

    public MovimentoVoucherContract()
    {
      Pagamenti = new List<PagamentoMovimentoContract>();
    }
  }

  public class PagamentoMovimentoContract : ContractBase {
    public string CodicePagamento { get; set; }
    public decimal Importo { get; set; }
    public int NumCassa { get; set; }
    public string CodiceDivisa { get; set; }
    public decimal CambioInDivisa { get; set; }
    public decimal ImportoInDivisa { get; set; }
    public DateTime Data { get; set; }
    public string Negozio { get; set; }
    /// <summary>
    /// TipoPagamentoEnum has no 0 member, so an unset Tipo reads 0 and matches no name.
    /// </summary>
    public TipoPagamentoEnum Tipo { get; set; }

    public string PosSTAN { get; set; }
    public string PosTid { get; set; }
    public string PosOpn { get; set; }
    public string PosCardId { get; set; }
    public string PosPAN { get; set; }
    public string PosAcqid { get; set; }
    public string PosOpnV { get; set; }
    public string PosSTANV { get; set; }
    public DateTime? VoidDate { get; set; }
  }
}
