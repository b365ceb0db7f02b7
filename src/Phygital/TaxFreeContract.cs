/*
 * Holds one TaxFree document with header, buyer identity, lines, payments and addresses like
 * FatturaContract, plus DocID, VoidDate and TaxFreeRiferimentoId. The constructor creates Righe,
 * Pagamenti and Indirizzi empty. Tipo is a TipoTaxFreeEnum with members TaxFree (84) and Void
 * (86), so an unset Tipo reads 0, which is neither.
 */
using TelnoVex.R1Engine.BL.Enums;
using System;
using System.Collections.Generic;

namespace TelnoVex.R1Engine.BL.Contracts.Phygital
{
  public class TaxFreeContract
  {
    public string CodiceAddettoVendite { get; set; }

    public int NumeroDocumento { get; set; }
    public int Id { get; set; }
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
    public short Postazione { get; set; }
    public string Note { get; set; }
    /// <summary>
    /// Nullable and typed like Id, so a document can name another TaxFree by its Id or leave it
    /// null.
    /// </summary>
    public int? TaxFreeRiferimentoId { get; set; }
    public TipoTaxFreeEnum Tipo { get; set; }
    public TipoPersonaEnum TipoPersona { get; set; }
    public string CodiceFiscale { get; set; }
    public string PartitaIVA { get; set; }
    public string Nome { get; set; }
    public string Cognome { get; set; }
    public string RagioneSociale { get; set; }

    public List<TaxFreeRigaContract> Righe { get; set; }
    public List<PagamentoContract> Pagamenti { get; set; }
    public List<IndirizzoContract> Indirizzi { get; set; }
    public string DocID { get; set; }
    /// <summary>
    /// VoidDate and TaxFreeRiferimentoId are independent of Tipo here; nothing requires them to be
    /// set when Tipo is Void.
    /// </summary>
    public DateTime? VoidDate { get; set; }

    public string GUID { get; set; }
    public string CodiceApplicazioneOrigine { get; set; }
    public string IDDocumentoOrigine { get; set; }

    public TaxFreeContract()
    {
      Righe = new List<TaxFreeRigaContract>();
      Pagamenti = new List<PagamentoContract>();
      Indirizzi = new List<IndirizzoContract>();
    }
  }
}
