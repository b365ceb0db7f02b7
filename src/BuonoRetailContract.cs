/*
 * Carries a BuonoRetail record as plain settable properties with no logic: a cluster, shop and
 * promotion identifier, a validity window from InizioValidita to FineValidita, and both a
 * percentage and a value discount.
 */
using TelnoVex.R1Engine.PRM.Contracts;
using System;

namespace TelnoVex.R1Engine.BL.Contracts
{
  public class BuonoRetailContract
  {
    public int ClusterID { get; set; }
    public string CodicePromozione { get; set; }
    public DateTime InizioValidita { get; set; }
    public DateTime FineValidita { get; set; }
    public int IDNegozio { get; set; }
    public string Codice { get; set; }
    public decimal ScontoPercentuale { get; set; }
    public decimal ScontoValore { get; set; }
  }
}
