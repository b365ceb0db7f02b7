/*
 * Adds a fidelity code string to the paging and sorting fields of SearchRequestBase.
 */
namespace TelnoVex.R1Engine.BL.Contracts
{
    public class SearchMovByCodFidelityRequest : SearchRequestBase
    {
        public string codicefidelity { get; set; }
    }
}
