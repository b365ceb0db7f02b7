/*
 * Common paging and sorting fields; skip and take are nullable, so null means not specified, and
 * sortDir is free text.
 */
namespace TelnoVex.R1Engine.BL.Contracts
{
    public class SearchRequestBase
    {
        public int? skip { get; set; }

        public int? take { get; set; }

        public string sortBy { get; set; }

        public string sortDir { get; set; }
    }
}
