/*
 * One size entry of an article: code, size index, measure and position, with the ints defaulting
 * to 0.
 */
namespace TelnoVex.R1Engine.BL.Contracts
{
    public class TaglieContract
    {
        public string Codice { get; set; }
        public int IndiceTaglia { get; set; }
        public string Misura { get; set; }
        public int Posizione { get; set; }
    }
}
