/*
 * Request keyed by sale id, with the channel defaulting to Negozio when not set.
 */
using TelnoVex.R1Engine.BL.Enums;

namespace TelnoVex.R1Engine.BL.Contracts
{
    public class SearchMovByIdVenditaRequest
    {
        public int IdVendita { get; set; }

        public CanaleEnum Canale { get; set; } = CanaleEnum.Negozio;
    }
}
