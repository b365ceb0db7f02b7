using System.Collections.Generic;
using System.Net;

namespace TelnoVex.R1Engine.BL.Contracts
{
    /// <summary>
    /// Wraps a call result. ValidationResults is created in the constructor, so it is never null
    /// unless it is assigned.
    /// </summary>
    public class ContractResult<T>
    {
        public ContractResult()
        {
            ValidationResults = new List<ValidationResult>();
        }

        /// <summary>
        /// Default for T, for example null, when the call returns no contract.
        /// </summary>
        public T contract { get; set; }

        public bool httpResult { get; set; } // true, se la response ha valore 200

        /// <summary>
        /// Full status code; httpResult only says whether it was 200.
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }

        public List<ValidationResult> ValidationResults { get; set; } // se nella response la chiamata va in eccezione 
    }
}
