using System;

namespace TelnoVex.R1Engine.PRM.Contracts.Responses
{
    /// <summary>
    /// One rewarded visit of a card.
    /// </summary>
    public class DettaglioVisitaResponse
    {
        public string CodFidelity { get; set; }
        public DateTime Data { get; set; }
        public string CodiceNegozio { get; set; }
        public bool ConAcquisto { get; set; }
    }
}
