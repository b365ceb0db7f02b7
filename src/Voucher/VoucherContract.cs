/*
 * Holds a voucher with its holder, PIN, state, dates, category and kind, plus its
 * MovimentoVoucherContract movements in a list the constructor creates empty.
 * VoucherEmessoRequest, VoucherInfoResponse and VoucherRiscossoRequest are request and response
 * shapes keyed by CustomID; they carry amounts and NumCard, which VoucherContract itself lacks.
 */
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.BL.Enums;
using System;
using System.Collections.Generic;

namespace TelnoVex.R1Engine.BL.Contracts.Voucher
{
  public class VoucherContract : ContractBase
  {
    public int? ClienteId { get; set; }
    public string Nome { get; set; }
    public string Cognome { get; set; }
    public string PIN { get; set; }
    /// <summary>
    /// StatoVoucherEnum has no 0 member, so an unset StatoVoucher reads 0 and is neither Attivo nor
    /// Cancellato.
    /// </summary>
    public StatoVoucherEnum StatoVoucher { get; set; }
    public string CustomID { get; set; }
    public string EmailPin { get; set; }
    public string Descrizione { get; set; }
    /// <summary>
    /// Named DataEmeissione, not DataEmissione as in VoucherEmessoRequest and VoucherInfoResponse,
    /// so mapping by property name will not pair them.
    /// </summary>
    public DateTime DataEmeissione { get; set; }
    public string CodiceNegozio { get; set; }
    public string CodiceCategoria { get; set; }
    public bool CartaSconto { get; set; }
    public DateTime DataScadenza { get; set; }
    public TipoVoucherEnum Tipo { get; set; }
    /// <summary>
    /// Nullable and not tied to Tipo, so a GiftCard voucher can leave it null and nothing here
    /// requires it for AccontoFinanziario.
    /// </summary>
    public TipoAccontoFinanziarioEnum? TipoAcconto { get; set; }

    public string CodiceAddettoVendite { get; set; }

    public List<MovimentoVoucherContract> Movimenti { get; set; }

    public VoucherContract()
    {
      Movimenti = new List<MovimentoVoucherContract>();
    }
  }

    public class VoucherEmessoRequest
    {
        public string CustomID { get; set; }
        public decimal Importo { get; set; }
        public string CodiceNegozio { get; set; }
        public CanaleEnum Canale { get; set; }
        /// <summary>
        /// NumCard is a long and has no counterpart on VoucherContract.
        /// </summary>
        public long NumCard { get; set; }
        public string Nome { get; set; }
        public string Cognome { get; set; }
        public string Note { get; set; }
        public string Descrizione { get; set; }
        public string CodiceAddettoVendite { get; set; }
        public DateTime DataEmissione { get; set; }
        public string UserCode { get; set; }
        public string UserName { get; set; }
        public List<PagamentoRequest> Pagamenti { get; set; }
        public string CodiceCategoria { get; set; }
        public bool CartaSconto { get; set; }

        /// <summary>
        /// Pagamenti starts empty so payments can be added without a null check.
        /// </summary>
        public VoucherEmessoRequest()
        {
            Pagamenti = new List<PagamentoRequest>();
        }
    }

    public class VoucherInfoResponse
    {
        public string CustomID { get; set; }
        public TipoVoucherEnum Tipo { get; set; }
        public TipoAccontoFinanziarioEnum? TipoAccontoFinanziario { get; set; }
        public long NumCard { get; set; }
        public string Descrizione { get; set; }
        public DateTime DataEmissione { get; set; }
        /// <summary>
        /// Residuo and Importo are separate stored figures; nothing here derives one from the other
        /// or from movements.
        /// </summary>
        public decimal Residuo { get; set; }
        public decimal Importo { get; set; }
        public string CodiceCategoria { get; set; }
        public string CodiceNegozio { get; set; }
        public string Cliente { get; set; }
        public bool CartaSconto { get; set; }
        public DateTime DataScadenza { get; set; }
    }

    public class VoucherRiscossoRequest
    {
        public string CustomID { get; set; }
        public decimal Importo { get; set; }
        public string CodiceNegozio { get; set; }
        public CanaleEnum Canale { get; set; }
        public string Note { get; set; }
        public string UserCode { get; set; }
        public string UserName { get; set; }
        public DateTime Data { get; set; }
        public string DocumentoGUID { get; set; }
        /// <summary>
        /// Non-nullable here, so an unset value reads 0, which is neither Vendita (86) nor Incasso
        /// (73).
        /// </summary>
        public TipoDocumentoUtilizzoEnum TipoDocumentoUtilizzo { get; set; }
    }
}
