/*
 * Carries a print notice naming a document by DocumentoId, the kind of print, and a list of line
 * numbers in Righe that starts empty.
 */
using System.Collections.Generic;

namespace TelnoVex.R1Engine.BL.Contracts.Phygital
{
  public class NotificaStampaContract
  {
    /// <summary>
    /// Emissione is the 0 member of NotificaStampaEnum, so an unset TipoStampa reads Emissione.
    /// </summary>
    public NotificaStampaEnum TipoStampa { get; set; }
    public int DocumentoId { get; set; }
    public List<int> Righe { get; set; }

    public NotificaStampaContract()
    {
      Righe = new List<int>();
    }
  }

  public enum NotificaStampaEnum
  {
    Emissione,
    CopiaCortesia
  }
}
