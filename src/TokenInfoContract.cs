/*
 * Holds a token string and its optional expiry date.
 */
using System;

namespace TelnoVex.R1Engine.BL.Contracts
{
    public class TokenInfoContract
    {
        public string Token { get; set; }

        public Nullable<DateTime> Expire { get; set; }


    }
}
