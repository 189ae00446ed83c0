/*
 * Data access for ConfiguradorAvaliacaoFilialUsuario rows, built on AbstractDAO. Single reads,
 * saves and deletes by ID go straight to the generic base methods. The list queries run SQL on an
 * ISQLQuery created from Contexto.Util with the DAO's TransactionDB and disposed after each use.
 * The synchronous and asynchronous lists by configurator, branch and evaluation type share one
 * builder that binds all three filters as named parameters. A lookup by explicit IDs writes them
 * into an IN clause. ObterNotificar reads only the user ID and notification flag into container
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;

namespace CRM.DAO.dao
{
    public class ConfiguradorAvaliacaoFilialUsuarioDAO : AbstractDAO<ConfiguradorAvaliacaoFilialUsuario>
    {
        /// <summary>
        /// TransactionDB and Controller are optional; their values, null included, go unchanged to
        /// the base constructor.
        /// </summary>
        public ConfiguradorAvaliacaoFilialUsuarioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Loads one row by primary key through the base class's generic read.
        /// </summary>
        public ConfiguradorAvaliacaoFilialUsuario Get(long IDConfiguradorAvaliacaoFilialUsuario)
        {
            return GetGeneric(IDConfiguradorAvaliacaoFilialUsuario);
        }

        public async Task<ConfiguradorAvaliacaoFilialUsuario> GetAsync(long IDConfiguradorAvaliacaoFilialUsuario)
        {
            return await GetGenericAsync(IDConfiguradorAvaliacaoFilialUsuario);
        }

        public void Salvar(ConfiguradorAvaliacaoFilialUsuario ConfiguradorAvaliacaoFilialUsuario)
        {
            SaveChanges(ConfiguradorAvaliacaoFilialUsuario);
        }

        /// <summary>
        /// Deletes by primary key through the base class's generic Remove.
        /// </summary>
        public void Excluir(long IDConfiguradorAvaliacaoFilialUsuario)
        {
            Remove(IDConfiguradorAvaliacaoFilialUsuario);
        }

        /// <summary>
        /// A row is returned only when all three IDs match, since the filters are joined with AND.
        /// </summary>
        public List<ConfiguradorAvaliacaoFilialUsuario> GetListConfiguradorAvaliacaoFilialUsuario(long IDConfiguradorAvaliacao, long IDConfiguradorAvaliacaoFilial, long IDTipoAvaliacao)
        {
            using (DAO.interfaces.ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListConfiguradorAvaliacaoFilialUsuario(IDConfiguradorAvaliacao, IDConfiguradorAvaliacaoFilial, IDTipoAvaliacao, SQL);
                return SQL.Open<ConfiguradorAvaliacaoFilialUsuario>();
            }
        }
        public async Task<List<ConfiguradorAvaliacaoFilialUsuario>> GetListConfiguradorAvaliacaoFilialUsuarioAsync(long IDConfiguradorAvaliacao, long IDConfiguradorAvaliacaoFilial, long IDTipoAvaliacao)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListConfiguradorAvaliacaoFilialUsuario(IDConfiguradorAvaliacao, IDConfiguradorAvaliacaoFilial, IDTipoAvaliacao, oSQL);
                return await oSQL.OpenAsync<ConfiguradorAvaliacaoFilialUsuario>();
            }
        }

        private void PreparaSQLGetListConfiguradorAvaliacaoFilialUsuario(long IDConfiguradorAvaliacao, long IDConfiguradorAvaliacaoFilial, long IDTipoAvaliacao, ISQLQuery oSQL)
        {
            // The alias passed to GetStringPersistableAttributes must match CAFU in the FROM
            // clause.
            oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("CAFU")}
                               FROM CONFIGURADORAVALIACAOFILIALUSUARIO CAFU
                               WHERE CAFU.IDCONFIGURADORAVALIACAO = @IDCONFIGURADORAVALIACAO
                                 AND CAFU.IDCONFIGURADORAVALIACAOFILIAL = @IDCONFIGURADORAVALIACAOFILIAL
                                 AND CAFU.IDTIPOAVALIACAO = @IDTIPOAVALIACAO";

            // Parameter keys are the placeholder names without the @ prefix, and they must match
            // the placeholders in the SQL text above.
            oSQL.ParamByName["IDCONFIGURADORAVALIACAO"] = IDConfiguradorAvaliacao;
            oSQL.ParamByName["IDCONFIGURADORAVALIACAOFILIAL"] = IDConfiguradorAvaliacaoFilial;
            oSQL.ParamByName["IDTIPOAVALIACAO"] = IDTipoAvaliacao;
        }

        public List<ConfiguradorAvaliacaoFilialUsuario> GetListByConfiguradorAvaliacaoFilialUsuario(long[] IDsConfiguradorAvaliacaoFilialUsuario)
        {
            using (DAO.interfaces.ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // For the IDs {5, 9} this gives IN (5, 9); the array needs at least one ID, since
                // an empty one leaves nothing inside IN ().
                SQL.SQL =
                   $@"SELECT {GetStringPersistableAttributes("CAFU")}
                               FROM CONFIGURADORAVALIACAOFILIALUSUARIO CAFU
                               WHERE CAFU.IDCONFIGURADORAVALIACAOFILIALUSUARIO IN ({string.Join(", ", IDsConfiguradorAvaliacaoFilialUsuario)})";

                return SQL.Open<ConfiguradorAvaliacaoFilialUsuario>();
            }
        }

        /// <summary>
        /// IDTipoAvaliacao defaults to 1 when left out. The inner join keeps only user rows whose
        /// IDCONFIGURADORAVALIACAOFILIAL exists in CONFIGURADORAVALIACAOFILIAL. Branch is not
        /// filtered, so a user set up under several branches of the same configurator comes back
        /// once per branch.
        /// </summary>
        public List<Entidades.container.ContainerConfiguradorAvaliacao> ObterNotificar(long IDConfiguradorAvaliacao, int IDTipoAvaliacao = 1)
        {
            using (DAO.interfaces.ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                SQL.SQL = $@"SELECT FU.IDUSUARIO, 
                                     FU.NOTIFICAR 
                                        FROM CONFIGURADORAVALIACAOFILIALUSUARIO FU
                                        INNER JOIN CONFIGURADORAVALIACAOFILIAL F ON FU.IDCONFIGURADORAVALIACAOFILIAL = F.IDCONFIGURADORAVALIACAOFILIAL
                                WHERE FU.IDCONFIGURADORAVALIACAO = @IDCONFIGURADORAVALIACAO AND FU.IDTIPOAVALIACAO = @IDTIPOAVALIACAO";

                SQL.ParamByName["IDCONFIGURADORAVALIACAO"] = IDConfiguradorAvaliacao;
                SQL.ParamByName["IDTIPOAVALIACAO"] = IDTipoAvaliacao;
                // Only IDUSUARIO and NOTIFICAR are selected, so no other container property is
                // filled from this query.
                return SQL.Open<Entidades.container.ContainerConfiguradorAvaliacao>();
            }
        }
    }
}
