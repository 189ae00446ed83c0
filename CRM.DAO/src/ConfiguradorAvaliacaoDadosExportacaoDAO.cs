/*
 * Data access for the export fields of an evaluation configurator, one row per field, holding its
 * owning configurator ID, an ORDEM position and the CAMPOEXPORTACAO name. The queries name the
 * four columns directly instead of using the persistable-attribute list. Single reads go by the
 * row's ID, and list reads go by one configurator or by several. Lists come back sorted by ORDEM,
 * and saving and deleting go straight to the AbstractDAO base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorAvaliacaoDadosExportacaoDAO : AbstractDAO<ConfiguradorAvaliacaoDadosExportacao>
    {
        public ConfiguradorAvaliacaoDadosExportacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// The ID is formatted straight into the SQL text, not bound as a parameter. The first
        /// matching row is mapped, or the default comes back if there is none.
        /// </summary>
        public async Task<ConfiguradorAvaliacaoDadosExportacao> GetAsync(long ID)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = string.Format(@"SELECT IDCONFIGURADORAVALIACAODADOSEXPORTACAO,
                                      IDCONFIGURADORAVALIACAO,
                                      ORDEM,
                                      CAMPOEXPORTACAO
                               FROM CONFIGURADORAVALIACAODADOSEXPORTACAO 
                               WHERE IDCONFIGURADORAVALIACAODADOSEXPORTACAO = {0}", ID);

                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorAvaliacaoDadosExportacao>();
            }
        }

        /// <summary>
        /// Synchronous twin of GetAsync, with the same query and the same default when the ID is
        /// absent.
        /// </summary>
        public ConfiguradorAvaliacaoDadosExportacao Get(long ID)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = string.Format(@"SELECT IDCONFIGURADORAVALIACAODADOSEXPORTACAO,
                                      IDCONFIGURADORAVALIACAO,
                                      ORDEM,
                                      CAMPOEXPORTACAO
                               FROM CONFIGURADORAVALIACAODADOSEXPORTACAO 
                               WHERE IDCONFIGURADORAVALIACAODADOSEXPORTACAO = {0}", ID);

                return oSQL.OpenFirstOrDefault<ConfiguradorAvaliacaoDadosExportacao>();
            }
        }

        /// <summary>
        /// Sorting by ORDEM ascending gives a configurator's export fields in their configured
        /// sequence, and an empty list comes back when it has none.
        /// </summary>
        public async Task<List<ConfiguradorAvaliacaoDadosExportacao>> GetListByIDConfiguradorAvaliacaoAsync(long IDConfiguradorAvaliacao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT O.IDCONFIGURADORAVALIACAODADOSEXPORTACAO,
                                      O.IDCONFIGURADORAVALIACAO,
                                      O.ORDEM,
                                      O.CAMPOEXPORTACAO
                            FROM CONFIGURADORAVALIACAODADOSEXPORTACAO O
                            WHERE O.IDCONFIGURADORAVALIACAO = @IDCONFIGURADORAVALIACAO
                            ORDER BY O.ORDEM ASC";

                oSQL.ParamByName["IDCONFIGURADORAVALIACAO"] = IDConfiguradorAvaliacao;

                return await oSQL.OpenAsync<ConfiguradorAvaliacaoDadosExportacao>();
            }
        }

        /// <summary>
        /// Synchronous twin of GetListByIDConfiguradorAvaliacaoAsync, with the same filter and
        /// ORDEM sort.
        /// </summary>
        public List<ConfiguradorAvaliacaoDadosExportacao> GetListByIDConfiguradorAvaliacao(long IDConfiguradorAvaliacao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT O.IDCONFIGURADORAVALIACAODADOSEXPORTACAO,
                                      O.IDCONFIGURADORAVALIACAO,
                                      O.ORDEM,
                                      O.CAMPOEXPORTACAO
                            FROM ConfiguradorAvaliacaoDadosExportacao O
                            WHERE O.IDCONFIGURADORAVALIACAO = @IDCONFIGURADORAVALIACAO
                            ORDER BY O.ORDEM ASC";

                oSQL.ParamByName["IDCONFIGURADORAVALIACAO"] = IDConfiguradorAvaliacao;

                return oSQL.Open<ConfiguradorAvaliacaoDadosExportacao>();
            }
        }

        /// <summary>
        /// Loads the export fields of several configurators in one query. The IDs are joined with
        /// commas into the IN list, so [3, 7] becomes IN(3,7).
        /// </summary>
        public List<ConfiguradorAvaliacaoDadosExportacao> GetListPorIdsConfiguradorAvaliacao(List<long> idsConfiguradorAvaliacao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = $@"SELECT O.IDCONFIGURADORAVALIACAODADOSEXPORTACAO,
                                      O.IDCONFIGURADORAVALIACAO,
                                      O.ORDEM,
                                      O.CAMPOEXPORTACAO
                            FROM CONFIGURADORAVALIACAODADOSEXPORTACAO O
                            WHERE O.IDCONFIGURADORAVALIACAO IN({string.Join(",", idsConfiguradorAvaliacao)})
                            ORDER BY O.ORDEM ASC";

                return oSQL.Open<ConfiguradorAvaliacaoDadosExportacao>();
            }
        }

        /// <summary>
        /// Delegates to the base SaveChanges. Unlike the configurator, no creation stamps are set
        /// here.
        /// </summary>
        public void Salvar(ConfiguradorAvaliacaoDadosExportacao ConfiguradorAvaliacaoDadosExportacao)
        {
            SaveChanges(ConfiguradorAvaliacaoDadosExportacao);
        }

        /// <summary>
        /// Removes the row by its own ID through the base Remove.
        /// </summary>
        public void Excluir(long IDConfiguradorAvaliacaoDadosExportacao)
        {
            Remove(IDConfiguradorAvaliacaoDadosExportacao);
        }
    }
}
