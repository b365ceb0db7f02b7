/*
 * Holds one purchase document: its header fields, its lines in Righe and its payments in
 * Pagamenti. The constructor creates both lists empty, so a new instance can take lines and
 * payments without a null check. Tipo, NumeroScontrino, AcquistoRiferimentoId and Postazione are
 * nullable here, unlike the matching fields of FatturaContract and TaxFreeContract, so readers
 * must allow for them being absent.
 */
using TelnoVex.R1Engine.BL.Enums;
using System;
using System.Collections.Generic;

namespace TelnoVex.R1Engine.BL.Contracts.Phygital
{
  public class AcquistoContract
  {
    public string CodiceAddettoVendite { get; set; }

    public int Id { get; set; }
    public int? AcquistoRiferimentoId { get; set; }
    public TipoVenditaEnum? Tipo { get; set; }
    public int? NumeroScontrino { get; set; }
    public string CodiceOperatore { get; set; }
    public decimal Sconto { get; set; }
    public decimal Totale { get; set; }
    public decimal Abbuono { get; set; }
    public decimal TotaleQta { get; set; }
    public CanaleEnum Canale { get; set; }
    public int ClienteId { get; set; }
    public string CodFidelity { get; set; }
    public bool? NuovoCliente { get; set; }
    public string CodiceDivisa { get; set; }
    public DateTime Data { get; set; }
    public string CodiceNegozio { get; set; }
    public short? Postazione { get; set; }
    public string Note { get; set; }
    /// <summary>
    /// NumeroRiga values of the items are not checked here for order or uniqueness.
    /// </summary>
    public List<AcquistoRigaContract> Righe { get; set; }
    public List<PagamentoContract> Pagamenti { get; set; }
    public string CodiceLotteria { get; set; }

    public string GUID { get; set; }
    public string CodiceApplicazioneOrigine { get; set; }
    public string IDDocumentoOrigine { get; set; }

    public AcquistoContract()
    {
      Righe = new List<AcquistoRigaContract>();
      Pagamenti = new List<PagamentoContract>();
    }
  }
}
