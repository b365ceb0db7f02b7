/*
 * Sign-in result carrying the user id as a string (unlike the int? in SignInRequest), names,
 * email, an optional last access date and token details that stay null unless assigned.
 */
using System;

namespace TelnoVex.R1Engine.BL.Contracts
{
    public class SignInResponse
    {
        public string UserId { get; set; }

        public string UserName { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public Nullable<DateTime> LastAccessDate { get; set; }

        public TokenInfoContract TokenInfo { get; set; }
    }
}
