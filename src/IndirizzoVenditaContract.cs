/*
 * Describes one address attached to a sale through VenditaId and typed by TipoIndirizzoEnum, as
 * settable properties over ContractBase with no checks of its own.
 */
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.BL.Enums;

namespace TelnoVex.R1Engine.BL.Contracts
{
  public class IndirizzoVenditaContract:ContractBase
  {
    public int VenditaId { get; set; }
    public TipoIndirizzoEnum TipoIndirizzo { get; set; }
    public string Via { get; set; }
    /// <summary>
    /// Civico is an int here, while IndirizzoContract keeps NumeroCivico as a string, so mapping
    /// between the two needs a conversion.
    /// </summary>
    public int Civico { get; set; }
    public string CAP { get; set; }
    public string Localita { get; set; }
    public string CodProv { get; set; }
    public string CodNaz { get; set; }
    public string Dettaglio { get; set; }
    public string Note { get; set; }
  }
}
