/*
 * Describes one sale line over ContractBase, linked to its sale by VenditaId, with the
 * ArticoloContract held alongside CodiceArticolo. Unlike the Phygital row contracts,
 * PrezzoListino, Sconto, PremioId and Periodo are not nullable here, so absent values read 0 or
 * PE.
 */
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.BL.Enums;
using System;

namespace TelnoVex.R1Engine.BL.Contracts
{
  public class VenditaRigaContract : ContractBase
  {
    public int VenditaId { get; set; }
    public int NumeroRiga { get; set; }
    public TipoRigaVenditaEnum TipoRiga { get; set; }
    public string CodiceArticolo { get; set; }
    public string CodicePromozione { get; set; }
    public string CodiceBruciatura { get; set; }
    public string CodiceBuono { get; set; }
    public ArticoloContract Articolo { get; set; }
    public string Descrizione { get; set; }
    /// <summary>
    /// The tax figure is named VAT here, where the Phygital rows use IVA.
    /// </summary>
    public decimal VAT { get; set; }
    public decimal Qta { get; set; }
    public decimal PrezzoUnitario { get; set; }
    public decimal PrezzoListino { get; set; }
    public decimal Sconto { get; set; }
    public decimal Totale { get; set; }
    public int PremioId { get; set; }
    /// <summary>
    /// A UInt64, so it holds 0 up to 18446744073709551615 and cannot be negative.
    /// </summary>
    public UInt64 PromoEvaluation { get; set; }
    public int IndiceTaglia { get; set; }
    public string Misura { get; set; }
    public string SKU { get; set; }
    public PeriodoEnum Periodo { get; set; }
  }
}
