/*
 * Defines the enumerations shared by the contracts for channels, states, document, line, payment,
 * address, movement, prize and voucher kinds, plus titles. Every member carries an explicit
 * numeric value, so the numbers stay the same if members are reordered. In the enums with no 0
 * member, a non-nullable field left unset reads 0 and matches no name.
 */
using System;

namespace TelnoVex.R1Engine.BL.Enums
{
  /// <summary>
  /// CanaleEnum has no 0 member; an unset Canale reads 0 and Enum.IsDefined returns false for it.
  /// </summary>
  public enum CanaleEnum
  {
    Negozio = 78,
    VPC = 86,
    WEB = 87,
    APP = 65
  }

  /// <summary>
  /// Values 1, -1 and 0 make the int cast a sign factor: (int)Sottrai * 5 gives -5 and
  /// (int)Invariato * 5 gives 0.
  /// </summary>
  public enum OperazioneCausaleEnum
  {
    Aggiungi = 1,
    Sottrai = -1,
    Invariato = 0
  }

  /// <summary>
  /// PeriodoEnum starts at 0, so an unset non-nullable Periodo, as on VenditaRigaContract, reads
  /// PE; the Phygital rows use PeriodoEnum? so absence stays null.
  /// </summary>
  public enum PeriodoEnum
  {
    PE = 0,
    AI = 1,
    CO = 2
  }

  public enum SessoEnum
  {
    Maschio = 77,
    Femmina = 70
  }

  public enum StatoCivileEnum
  {
    Libero = 0,
    Coniugato = 1
  }

  public enum StatoEnum
  {
    Aperto = 79,
    Chiuso = 67
  }

  /// <summary>
  /// Aperto here shares the value 79 with StatoEnum.Aperto, so a bare number does not tell which
  /// enum it came from.
  /// </summary>
  public enum StatoPremioEnum
  {
    Annullato = 65,
    Aperto = 79,
    Consegnato = 67,
    Reso = 82,
    Bloccato = 66
  }

  public enum StatoVoucherEnum
  {
    Attivo = 65,
    Cancellato = 67
  }

  public enum TipoAccontoFinanziarioEnum
  {
    Acconto = 65,
    BuonoDaReso = 66,
    AccontoPerSospeso = 83
  }

  public enum TipoDettaglioMovimentoFidelity
  {
    Valore = 86,
    Aggiuntivi = 65
  }

  public enum TipoDocumentoUtilizzoEnum
  {
    Vendita = 86,
    Incasso = 73
  }

  public enum TipoFatturaEnum
  {
    Fattura = 70,
    NotaDiCredito = 78
  }

  public enum TipoIndirizzoEnum
  {
    Residenza = 82,
    Domicilio = 68,
    Consegna = 67,
    Fiscale = 70,
    Amministrativo = 65
  }

  public enum TipoMovimentoCassaEnum
  {
    Entrata = 69,
    Uscita = 85,
    FondoCassa = 70,
    VersamentoInBanca = 66,
    Cassaforte = 67
  }

  public enum TipoMovimentoEnum
  {
    ImpegnoMerce = 0,
    Prenotazione = 1
  }

  public enum TipoMovimentoFidelityEnum
  {
    Manuale = 77,
    Entrata = 69,
    Buono = 66,
    Uscita = 85
  }

  public enum TipoMovimentoPremioEnum
  {
    Fidelity = 70,
    VisitaPremiata = 86
  }

  public enum TipoPagamentoEnum
  {
    CartaCredito = 82,
    Assegno = 65,
    Contanti = 67,
    Bancomat = 66,
    Credito = 88,
    BuonoPasto = 84,
    Altro = 90
  }

  public enum TipoPersonaEnum
  {
    Fisica = 70,
    Giuridica = 71,
    EntePubblico = 69
  }

  public enum TipoPremioEnum
  {
    Omaggio = 79,
    Vendita = 86
  }

  public enum TipoRigaMovimentoPremioEnum
  {
    Prenotazione = 90,
    PremioDisponibile = 80
  }

  /// <summary>
  /// Twelve members, none at 0; Vendita (86) and Reso (82) match TipoVenditaEnum, but a cast of
  /// TipoVenditaEnum.Annullo (65) yields Acconto, and Gestionale (71) yields Buono.
  /// </summary>
  public enum TipoRigaVenditaEnum
  {
    Vendita = 86,
    Reso = 82,
    Acconto = 65,
    Rimborso = 66,
    Buono = 71,
    Testo = 88,
    Omaggio = 79,
    Promozione = 67,
    Premio = 80,
    ResoOmaggio = 81,
    ResoPremio = 84,
    Campione = 75
  }

  public enum TipoTaxFreeEnum
  {
    TaxFree = 84,
    Void = 86
  }

  public enum TipoVenditaEnum
  {
    Vendita = 86,
    Reso = 82,
    Annullo = 65,
    Gestionale = 71
  }

  public enum TipoVoucherEnum
  {
    GiftCard = 71,
    AccontoFinanziario = 65
  }

  /// <summary>
  /// Values run 0 to 13 without gaps, so an unset value reads Sig, and a cast from an int outside 0
  /// to 13 yields an unnamed value instead of throwing.
  /// </summary>
  public enum TitoloEnum
  {
    Sig = 0,
    Sig_ra = 1,
    Mrs = 2,
    Mr = 3,
    Miss = 4,
    Spett = 5,
    Dott = 6,
    Avv = 7,
    Ing = 8,
    Prof = 9,
    Notaio = 10,
    Ragioniere = 11,
    Azienda = 12,
    Company = 13
  }
}
