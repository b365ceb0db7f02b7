/*
 * Associates a customer, by ClienteId, with a store code.
 */
namespace TelnoVex.R1Engine.BL.Contracts
{
    public class NegozioClienteContract : ContractBase
    {
        public int ClienteId { get; set; }

        public string CodiceNegozio { get; set; }
    }
}
