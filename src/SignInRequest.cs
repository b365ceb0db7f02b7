/*
 * Sign-in credentials: an optional numeric user id, user name, password and company key.
 */
namespace TelnoVex.R1Engine.BL.Contracts
{
    public class SignInRequest
    {
        public int? UserId { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string CompanyKey { get; set; }
    }
}
