/*
 * Reads and saves ConfiguradorGestaoOportunidadesSituacao records, either by id or as the first
 * row of the table, the latter in both a synchronous and an asynchronous form. Each read creates
 * and disposes its own query object on the shared TransactionDB.
 */
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorGestaoOportunidadesSituacaoDAO : AbstractDAO<ConfiguradorGestaoOportunidadesSituacao>
    {
        #region Construtor

        public ConfiguradorGestaoOportunidadesSituacaoDAO(ITransactionDB transactionDB = null,
            DralaTraController controller = null) : base(transactionDB, controller)
        {
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Binds the id as a parameter and returns the matching row, or null when none exists.
        /// </summary>
        public ConfiguradorGestaoOportunidadesSituacao Get(long IDConfiguradorGestaoOportunidadesSituacao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                    $@"SELECT {GetStringPersistableAttributes()}
                               FROM CONFIGURADORGESTAOOPORTUNIDADESSITUACAO
                               WHERE IDCONFIGURADORGESTAOOPORTUNIDADESSITUACAO = @IDCONFIGURADORGESTAOOPORTUNIDADESSITUACAO";

                oSQL.ParamByName["IDCONFIGURADORGESTAOOPORTUNIDADESSITUACAO"] = IDConfiguradorGestaoOportunidadesSituacao;

                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesSituacao>();
            }
        }

        public ConfiguradorGestaoOportunidadesSituacao GetConfiguradorGestaoOportunidadesSituacao()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // There is no WHERE clause: the whole table is read and only its first row is
                // kept. With several rows and no ORDER BY, that row is not a fixed one.
                oSQL.SQL =
                    $@"SELECT {GetStringPersistableAttributes()}
                               FROM CONFIGURADORGESTAOOPORTUNIDADESSITUACAO";

                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesSituacao>();
            }
        }

        public async Task<ConfiguradorGestaoOportunidadesSituacao> GetConfiguradorGestaoOportunidadesSituacaoAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                    $@"SELECT {GetStringPersistableAttributes()}
                               FROM CONFIGURADORGESTAOOPORTUNIDADESSITUACAO";

                // The await sits inside the using block, so the query object is disposed only
                // after the row has been read.
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGestaoOportunidadesSituacao>(false);
            }
        }

        public void Salvar(ConfiguradorGestaoOportunidadesSituacao ConfiguradorGestaoOportunidadesSituacao)
        {
            // There is no -1 check here, so this method does not fill in the id or audit fields.
            // The entity goes to SaveChanges as the caller set it.
            SaveChanges(ConfiguradorGestaoOportunidadesSituacao);
        }

        #endregion
    }
}
