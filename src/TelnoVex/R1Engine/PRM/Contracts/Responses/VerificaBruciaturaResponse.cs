namespace TelnoVex.R1Engine.PRM.Contracts.Responses
{
    /// <summary>
    /// Whether a burn code was used, and by which sale.
    /// </summary>
    public class VerificaBruciaturaResponse
    {
        public string Codice { get; set; }
        public bool Utilizzato { get; set; }
        public int? IdVendita { get; set; }
    }
}
