using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ConfiguradorAvaliacaoFilial: the reads and writes the screens make, through ConfiguradorAvaliacaoFilialDAO.
    /// </summary>
    public partial class ConfiguradorAvaliacaoFilialBO
    {
        private readonly ConfiguradorAvaliacaoFilialDAO ConfiguradorAvaliacaoFilialDAO;

        private readonly ConfiguradorAvaliacaoFilialUsuarioDAO ConfiguradorAvaliacaoFilialUsuarioDAO;

        public ConfiguradorAvaliacaoFilialBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            ConfiguradorAvaliacaoFilialDAO = new ConfiguradorAvaliacaoFilialDAO(TransactionDB, Controller, LimitResultados);
            ConfiguradorAvaliacaoFilialUsuarioDAO = new ConfiguradorAvaliacaoFilialUsuarioDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The branches of the evaluation setting for the evaluation type (technical, commercial or
        /// financial), each with the users that evaluate that type there in its list of the type.
        /// </summary>
        public async Task<List<ConfiguradorAvaliacaoFilial>> GetListConfiguradorAvaliacaoFilialAsync(long IDConfiguradorAvaliacao, long IDTipoAvaliacao)
        {
            var Filiais = await ConfiguradorAvaliacaoFilialDAO.GetListConfiguradorAvaliacaoFilialAsync(IDConfiguradorAvaliacao, IDTipoAvaliacao) ?? new List<ConfiguradorAvaliacaoFilial>();
            foreach (var Filial in Filiais)
            {
                var Usuarios = await ConfiguradorAvaliacaoFilialUsuarioDAO.GetListConfiguradorAvaliacaoFilialUsuarioAsync(IDConfiguradorAvaliacao, Filial.IDConfiguradorAvaliacaoFilial, IDTipoAvaliacao)
                    ?? new List<ConfiguradorAvaliacaoFilialUsuario>();
                Filial.ListConfiguradorAvaliacaoTecnicaFilialUsuario = IDTipoAvaliacao == (long)ConfiguradorAvaliacaoTipoAvaliacaoEnum.TECNICA ? Usuarios : new List<ConfiguradorAvaliacaoFilialUsuario>();
                Filial.ListConfiguradorAvaliacaoComercialFilialUsuario = IDTipoAvaliacao == (long)ConfiguradorAvaliacaoTipoAvaliacaoEnum.COMERCIAL ? Usuarios : new List<ConfiguradorAvaliacaoFilialUsuario>();
                Filial.ListConfiguradorAvaliacaoFinanceiraFilialUsuario = IDTipoAvaliacao == (long)ConfiguradorAvaliacaoTipoAvaliacaoEnum.FINANCEIRA ? Usuarios : new List<ConfiguradorAvaliacaoFilialUsuario>();
            }
            return Filiais;
        }
    }
}
