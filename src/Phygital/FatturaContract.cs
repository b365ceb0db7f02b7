/*
 * Holds one Fattura document: header, buyer identity, lines, payments and addresses, plus Colli
 * and Peso. The constructor creates Righe, Pagamenti and Indirizzi empty so items can be added
 * straight away. Unlike AcquistoContract, Postazione is a non-nullable short, so an unset value
 * reads 0.
 */
using TelnoVex.R1Engine.BL.Enums;
using System;
using System.Collections.Generic;

namespace TelnoVex.R1Engine.BL.Contracts.Phygital
{
  public class FatturaContract
  {
    public string CodiceAddettoVendite { get; set; }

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
    /// Tipo has no 0 member, so an unset Tipo reads 0, which is neither Fattura (70) nor
    /// NotaDiCredito (78); it has to be set explicitly.
    /// </summary>
    public TipoFatturaEnum Tipo { get; set; }
    public int NumeroDocumento { get; set; }
    /// <summary>
    /// TipoPersona has the same 0 default; the identity strings that follow are all optional, and
    /// nothing here checks that the ones matching TipoPersona are filled.
    /// </summary>
    public TipoPersonaEnum TipoPersona { get; set; }
    public string CodiceFiscale { get; set; }
    public string PartitaIVA { get; set; }
    public string Nome { get; set; }
    public string Cognome { get; set; }
    public string RagioneSociale { get; set; }

    public List<FatturaRigaContract> Righe { get; set; }
    public List<PagamentoContract> Pagamenti { get; set; }
    /// <summary>
    /// Items use the Phygital IndirizzoContract, each typed by TipoIndirizzoEnum; no rule here
    /// limits the list to one address per type.
    /// </summary>
    public List<IndirizzoContract> Indirizzi { get; set; }
    public int Colli { get; set; }
    public decimal Peso { get; set; }

    public string GUID { get; set; }
    public string CodiceApplicazioneOrigine { get; set; }
    public string IDDocumentoOrigine { get; set; }

    public FatturaContract()
    {
      Righe = new List<FatturaRigaContract>();
      Pagamenti = new List<PagamentoContract>();
      Indirizzi = new List<IndirizzoContract>();
    }
  }
}
