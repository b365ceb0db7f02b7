/*
 * Records one cash movement over ContractBase: its TipoMovimentoCassaEnum kind, StatoEnum state,
 * total, channel, shop and station, with the payments that make it up in Pagamenti. The
 * constructor creates Pagamenti empty.
 */
using TelnoVex.R1Engine.BL.Enums;
using System;
using System.Collections.Generic;

namespace TelnoVex.R1Engine.BL.Contracts.Phygital
{
  public class MovimentoCassaContract : ContractBase
  {
    public string CodiceAddettoVendite { get; set; }
    public string CodiceOperatore { get; set; }
    public string CodiceCausale { get; set; }
    public TipoMovimentoCassaEnum Tipo { get; set; }
    /// <summary>
    /// Totale is stored on its own; nothing here sums Pagamenti into it.
    /// </summary>
    public decimal Totale { get; set; }
    public CanaleEnum Canale { get; set; }
    public StatoEnum Stato { get; set; }
    /// <summary>
    /// ClienteId is nullable here, unlike the document contracts, so a movement can carry no
    /// customer.
    /// </summary>
    public int? ClienteId { get; set; }
    public string CodiceDivisa { get; set; }
    public DateTime Data { get; set; }
    public string CodiceNegozio { get; set; }
    public short Postazione { get; set; }
    public string Note { get; set; }

    public string GUID { get; set; }
    public string CodiceApplicazioneOrigine { get; set; }
    public string IDDocumentoOrigine { get; set; }

    public List<PagamentoContract> Pagamenti { get; set; }

    public MovimentoCassaContract()
    {
      Pagamenti = new List<PagamentoContract>();
    }
  }
}
