/*
 * Adds a card number, held as a long, to the paging and sorting fields of SearchRequestBase.
 */
namespace TelnoVex.R1Engine.BL.Contracts
{
    public class SearchMovByNumCardRequest : SearchRequestBase
    {
        public long numcard { get; set; }
    }
}
