/*
 * Describes one Fattura line with the same item, VAT, quantity, price, size and period fields as
 * AcquistoRigaContract. Totale is stored, not derived from Qta and PrezzoUnitario.
 */
using TelnoVex.R1Engine.BL.Enums;

namespace TelnoVex.R1Engine.BL.Contracts.Phygital
{
  public class FatturaRigaContract
  {
    public int NumeroRiga { get; set; }
    public TipoRigaVenditaEnum Tipo { get; set; }
    public string CodiceArticolo { get; set; }
    public string CodiceArticoloPremio { get; set; }
    public string CodicePromozione { get; set; }
    public string CodiceBruciatura { get; set; }
    public string CodiceBuono { get; set; }
    public int? PremioId { get; set; }
    public string Descrizione { get; set; }
    public string CodiceIVA { get; set; }
    public decimal IVA { get; set; }
    public decimal Qta { get; set; }
    public decimal PrezzoUnitario { get; set; }
    public decimal? PrezzoListino { get; set; }
    public decimal? Sconto { get; set; }
    public decimal Totale { get; set; }
    public int IndiceTaglia { get; set; }
    public string Misura { get; set; }
    public string SKU { get; set; }
    public PeriodoEnum? Periodo { get; set; }

    /// <summary>
    /// Both are nullable and typed like FatturaContract.Id and NumeroRiga, so a line can be paired
    /// with a line of another Fattura or leave both null.
    /// </summary>
    public int? FatturaRiferimentoId { get; set; }
    public int? NumeroRigaRiferimento { get; set; }

    public string Note { get; set; }
    public string DescrizioneScontrino { get; set; }
  }
}
