/*
 * Carries three user options as plain strings, with no parsing or checks.
 */
namespace CRMSync.Client.Models
{
    public class ConfigurationUser
    {
        public string ValidarDados { get; set; }

        public string EnviarBaseDados { get; set; }

        public string MudarSenhaLogin { get; set; }

    }
}
