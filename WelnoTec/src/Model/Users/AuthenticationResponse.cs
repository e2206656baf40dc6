/*
 * Holds the user id, profile id and access token returned by authentication.
 */
namespace WelnoTec.Model.Users
{
    public class AuthenticationResponse
    {
       
        public int UserId { get; set; }
        public int ProfileId { get; set; }
        public string AccessToken { get; set; }    
    }
}
