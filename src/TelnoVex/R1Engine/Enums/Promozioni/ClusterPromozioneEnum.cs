namespace TelnoVex.R1Engine.Enums.Promozioni
{
    /// <summary>
    /// Cluster of a loyalty promotion, as the server sends it in FidelityResult.
    /// </summary>
    public enum ClusterPromozioneEnum
    {
    }
}
