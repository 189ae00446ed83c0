/*
 * Login settings: server URL, credentials, and two option strings that also appear on
 * ConfigurationUser.
 */
namespace CRMSync.Client.Models
{
	public class LoginConfig
	{
		public string Url { get; set; }
		public string User { get; set; }
		public string Password { get; set; }
		public string ValidarDados { get; set; }
		public string EnviarBaseDados { get; set; }

	}
}
