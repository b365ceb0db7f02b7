namespace TelnoVex.R1Engine.PRM.Contracts.Clusters.VisitaPremiata
{
    /// <summary>
    /// Asks for the card's rewarded visits counted by store.
    /// </summary>
    public class RiepilogoVisitaPremiataRequest
    {
        public string CodFidelity { get; set; }
    }

    /// <summary>
    /// The card's rewarded visits in one store, and how many of them had a purchase.
    /// </summary>
    public class RiepilogoVisitaPremiataResponse
    {
        public string CodiceNegozio { get; set; }
        public int NumeroVisite { get; set; }
        public int NumeroVisiteConAcquisto { get; set; }
    }
}
