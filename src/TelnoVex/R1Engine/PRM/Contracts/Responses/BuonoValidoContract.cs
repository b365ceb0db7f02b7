using System;

namespace TelnoVex.R1Engine.PRM.Contracts.Responses
{
    /// <summary>
    /// A coupon that can be used today, with its discount as in BuonoRetailContract.
    /// </summary>
    public class BuonoValidoContract
    {
        public string Codice { get; set; }
        public string CodicePromozione { get; set; }
        public DateTime InizioValidita { get; set; }
        public DateTime FineValidita { get; set; }
        public decimal ScontoPercentuale { get; set; }
        public decimal ScontoValore { get; set; }
    }
}
