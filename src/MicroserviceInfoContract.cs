/*
 * Pairs a microservice identifier from MicroserviceEnum with a base URL string, plus the inherited
 * Id.
 */
using TelnoVex.R1Engine.Enums;

namespace TelnoVex.R1Engine.BL.Contracts
{
    public class MicroserviceInfoContract : ContractBase
    {
        #region Properties

        public MicroserviceEnum MicroServizio { get; set; }
        public string BaseUrl { get; set; }

        #endregion

        #region Methods
        #endregion
    }
}
