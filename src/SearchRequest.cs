/*
 * Adds a FilterContract of predicates to the paging and sorting fields; filter is null unless
 * assigned.
 */
namespace TelnoVex.R1Engine.BL.Contracts
{
    public class SearchRequest : SearchRequestBase
    {
        public FilterContract filter { get; set; }
    }
}
