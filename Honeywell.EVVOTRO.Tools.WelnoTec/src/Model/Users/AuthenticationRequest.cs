/*
 * Carries a user name, credentials and grant type for an authentication call.
 */
namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model.Users
{
    public class AuthenticationRequest
    {
        public string UserName { get; set; }
        public string Credentials { get; set; }
        public string GrantType { get; set; }
    }
}
