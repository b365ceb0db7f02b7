using System;

namespace TelnoVex.R1Engine.PRM.Entities.Base
{
    /// <summary>
    /// A promotion and the days it runs.
    /// </summary>
    public class Promozione
    {
        public int Id { get; set; }
        public string Codice { get; set; }
        public string Descrizione { get; set; }
        public DateTime DataInizio { get; set; }
        public DateTime DataFine { get; set; }
    }
}
