namespace TelnoVex.R1Engine.BL.Contracts
{
    /// <summary>
    /// Search response with a success flag; ContractSearchResponse may be null.
    /// </summary>
    public class ContractSearchResponseResult<T>
    {
        #region Properties

        public ContractSearchResponse<T> ContractSearchResponse { get; set; }
        public bool httpResult { get; set; } // true, se la response ha valore 200
        #endregion
    }
}
