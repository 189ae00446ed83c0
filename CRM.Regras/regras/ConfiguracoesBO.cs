using CRM.DAO.utils;
using CRM.DAO.utils.Attributes;
using System;
using System.Linq;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Reads the configuration keys (DCConfiguracao) stored in CONFIGURACOES, optionally those of
    /// one user.
    /// </summary>
    public class ConfiguracoesBO
    {
        private readonly ConfiguracoesDAO ConfiguracoesDAO;

        public ConfiguracoesBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguracoesDAO = new ConfiguracoesDAO(TransactionDB, Controller);
        }

        public Configuracao GetConfiguracao(string Chave, long? IDUsuario = null)
        {
            return ConfiguracoesDAO.GetConfiguracao(Chave, IDUsuario);
        }

        public Task<Configuracao> GetConfiguracaoAsync(string Chave, long? IDUsuario = null)
        {
            return ConfiguracoesDAO.GetConfiguracaoAsync(Chave, IDUsuario);
        }

        /// <summary>
        /// The stored value, or null when the key is not configured.
        /// </summary>
        public string GetValorConfiguracao(string Chave, long? IDUsuario = null)
        {
            return ConfiguracoesDAO.GetValorConfiguracao(Chave, IDUsuario);
        }

        public Task<string> GetValorConfiguracaoAsync(string Chave, long? IDUsuario = null)
        {
            return ConfiguracoesDAO.GetValorConfiguracaoAsync(Chave, IDUsuario);
        }

        /// <summary>
        /// True when the stored value equals ValorCondicao; a missing key counts as
        /// ValorSeConfiguracaoNaoExistir.
        /// </summary>
        public bool GetConfiguracaoBool(string Chave, string ValorCondicao = "1", long? IDUsuario = null, string ValorSeConfiguracaoNaoExistir = null)
        {
            return ConfiguracoesDAO.GetConfiguracaoBool(Chave, ValorCondicao, IDUsuario, ValorSeConfiguracaoNaoExistir);
        }

        public Task<bool> GetConfiguracaoBoolAsync(string Chave, string ValorCondicao = "1", long? IDUsuario = null, string ValorSeConfiguracaoNaoExistir = null)
        {
            return ConfiguracoesDAO.GetConfiguracaoBoolAsync(Chave, ValorCondicao, IDUsuario, ValorSeConfiguracaoNaoExistir);
        }

        public Task SalvarAsync(Configuracao Configuracao)
        {
            return ConfiguracoesDAO.SalvarAsync(Configuracao);
        }

        /// <summary>
        /// The stored value read as a whole number; a missing or non-numeric value gives
        /// ValorPadrao.
        /// </summary>
        public int GetValorInteiroConfiguracao(string Chave, int ValorPadrao = 0, long? IDUsuario = null)
        {
            return int.TryParse(ConfiguracoesDAO.GetValorConfiguracao(Chave, IDUsuario)?.Trim(), out int Valor) ? Valor : ValorPadrao;
        }
    }
}
