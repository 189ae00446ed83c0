/*
 * Builds a LoginConfig from values set through the With methods, and takes any missing value from
 * the "LoginConfig" section of the configuration loaded at rootPath. The configuration is read
 * once, in the constructor, even when all three values are later supplied.
 */
using CRMSync.Client.Models;
using CRMSync.Common.Factory;
using Microsoft.Extensions.Configuration;
using Serilog;

namespace CRMSync.Client.Builders
{
    public class LoginConfigBuilder
    {
        private string _url;
        private string _user;
        private string _password;

        /// <summary>
        /// Holds the values bound from configuration at construction time; Build reads from it only
        /// for values the caller left unset.
        /// </summary>
        private LoginConfig _loginConfig;

        public LoginConfigBuilder(string rootPath)
        {
            var config = ConfigurationFactory.Create(rootPath);
            _loginConfig = config.GetSection("LoginConfig").Get<LoginConfig>();
        }

        public LoginConfigBuilder WithUrl(string url)
        {
            _url = url;
            return this;
        }

        public LoginConfigBuilder WithUser(string user)
        {
            _user = user;
            return this;
        }

        public LoginConfigBuilder WithPassword(string password)
        {
            _password = password;
            return this;
        }

        private string GetUrl()
        {
            return _loginConfig.Url;
        }

        private string GetUser()
        {
            return _loginConfig.User;
        }

        private string GetPassword()
        {
            return _loginConfig.Password;
        }

        /// <summary>
        /// A null, empty or whitespace-only value counts as unset, so WithUser(" ") still takes the
        /// configured user. Fallback values are written back into the builder fields, so later
        /// Build calls return the same values.
        /// </summary>
        public LoginConfig Build()
        {
            var conf = new LoginConfig();

            if (string.IsNullOrWhiteSpace(_url))
            {
                _url = GetUrl();
            }

            conf.Url = _url;

            if (string.IsNullOrWhiteSpace(_user))
            {
                _user = GetUser();
            }

            conf.User = _user;

            if (string.IsNullOrWhiteSpace(_password))
            {
                _password = GetPassword();
            }

            conf.Password = _password;

            return conf;
        }
    }
}
