/*
 * Holds one customer address: its type, street, house number, postcode, locality, province and
 * country codes, detail and notes, tied to the customer by ClienteId.
 */
using TelnoVex.R1Engine.BL.Enums;


namespace TelnoVex.R1Engine.BL.Contracts
{
    public class IndirizzoClienteContract : ContractBase
    {
        #region Constructors
        #endregion

        #region Properties
        /// <summary>
        /// ClienteId is a plain int, so 0 means no customer has been set; Tipo is nullable and
        /// stays null when the address type is not given.
        /// </summary>
        public int ClienteId { get; set; }

        public TipoIndirizzoEnum? Tipo { get; set; } // . TIPO

        public string Via { get; set; } // . VIA

        public string NumCivico { get; set; }

        public string Cap { get; set; } // . CAP

        public string Localita { get; set; } // . Località

        public string CodiceProvincia { get; set; }

        public string CodiceNazione { get; set; }

        public string Dettaglio { get; set; }

        public string Note { get; set; } // . Note

        #endregion

        #region Methods
        #endregion

    }
}
