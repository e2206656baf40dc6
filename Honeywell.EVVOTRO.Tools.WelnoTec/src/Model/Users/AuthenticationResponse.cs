/*
 * Carries the user ID, profile ID and access token returned by authentication.
 */
namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model.Users
{
    public class AuthenticationResponse
    {
        public int UserId { get; set; }
        public int ProfileId { get; set; }
        public string AccessToken { get; set; }
    }
}
