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

        /// <summary>
        /// The machinery hierarchy levels in use (NIVEIS_MAQUINA: group 1, brand 2, line 3,
        /// family 4; all four when not set), those not in use left null.
        /// </summary>
        public Maquina.NivelMaquinario GetConfiguracaoNivelMaquinario()
        {
            var EmUso = (ConfiguracoesDAO.GetValorConfiguracao("NIVEIS_MAQUINA") ?? "1,2,3,4")
                .Split(',').Select(n => int.TryParse(n.Trim(), out int Nivel) ? Nivel : 0).ToList();
            return new Maquina.NivelMaquinario(1, "Grupo")
            {
                NivelMaquinaGrupo = EmUso.Contains(1) ? 1 : (int?)null,
                NivelMaquinaMarca = EmUso.Contains(2) ? 2 : (int?)null,
                NivelMaquinaLinha = EmUso.Contains(3) ? 3 : (int?)null,
                NivelMaquinaFamilia = EmUso.Contains(4) ? 4 : (int?)null
            };
        }

        /// <inheritdoc cref="GetConfiguracaoNivelMaquinario"/>
        public Task<Maquina.NivelMaquinario> GetConfiguracaoNivelMaquinarioAsync()
        {
            return Task.Run(GetConfiguracaoNivelMaquinario);
        }
    }
}
