/*
 * Holds one address for Phygital documents, typed by TipoIndirizzoEnum, with every part,
 * NumeroCivico included, kept as a string and no format checks.
 */
using TelnoVex.R1Engine.BL.Enums;

namespace TelnoVex.R1Engine.BL.Contracts.Phygital
{
  public class IndirizzoContract
  {
    public TipoIndirizzoEnum Tipo { get; set; }
    public string Via { get; set; }
    public string NumeroCivico { get; set; }
    public string CAP { get; set; }
    public string Localita { get; set; }
    public string CodiceProvincia { get; set; }
    public string CodiceNazione { get; set; }
    public string Note { get; set; }
  }
}
