/*
 * Carries a user name, credentials and grant type for an authentication request.
 */
namespace WelnoTec.Model.Users
{
    public class AuthenticationRequest
    {
        public string UserName { get; set; }
        public string Credentials { get; set; }
        public string GrantType { get; set; }

        public AuthenticationRequest()
        {
            
        }
    }
}
