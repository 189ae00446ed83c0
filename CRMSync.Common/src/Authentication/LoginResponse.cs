namespace CRMSync.Common.Authentication
{
    /// <summary>
    /// Answer of the sync server's login: the token the sync calls carry, and whether the user
    /// must change the password.
    /// </summary>
    public class LoginResponse
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public string AccessToken { get; set; }

        public bool MudarSenhaLogin { get; set; }
    }
}
