/*
 * Wraps one page of search results with the count of matches after filtering; Results starts null,
 * not empty.
 */
using System.Collections.Generic;

namespace TelnoVex.R1Engine.BL.Contracts
{
    public class ContractSearchResponse<T>
    {
        #region Properties
        public List<T> Results { get; set; }
        public int FilteredResultsCount { get; set; }
        #endregion
    }
}
