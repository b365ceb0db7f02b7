using System;

namespace TelnoVex.R1Engine.PRM.Contracts.Requests
{
    /// <summary>
    /// Asks whether the card has a rewarded visit on the given day.
    /// </summary>
    public class VerificaVisitaInDataRequest
    {
        public string CodFidelity { get; set; }
        public DateTime Data { get; set; }
    }

    /// <summary>
    /// Asks for the card's rewarded visits from DataDa to DataA.
    /// </summary>
    public class VisiteNelPeriodoRequest
    {
        public string CodFidelity { get; set; }
        public DateTime DataDa { get; set; }
        public DateTime DataA { get; set; }
    }
}
