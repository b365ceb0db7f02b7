/*
 * Base for contracts that need an integer Id; when unset, Id is 0.
 */
namespace TelnoVex.R1Engine.BL.Contracts
{
    public class ContractBase
    {
        #region Properties

        public int Id { get; set; }
        #endregion
    }
}
