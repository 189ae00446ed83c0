/*
 * Reads, lists, saves and removes ConfiguradorGestaoOportunidadesSituacaoUsuarios rows. Lookups by
 * id or by IDUSUARIOPERMITIDO run parameterized SQL on a query object created for each call on the
 * shared TransactionDB. The user lookup comes in both a synchronous and an asynchronous form,
 * built from the same SQL text. Saving and removing go straight to the inherited SaveChanges and
 * Remove.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorGestaoOportunidadesSituacaoUsuariosDAO : AbstractDAO<ConfiguradorGestaoOportunidadesSituacaoUsuarios>
    {
        #region Construtor

        public ConfiguradorGestaoOportunidadesSituacaoUsuariosDAO(ITransactionDB transactionDB = null,
            DralaTraController controller = null) : base(transactionDB, controller)
        {
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Returns the row with this id, or null when there is none.
        /// </summary>
        public ConfiguradorGestaoOportunidadesSituacaoUsuarios Get(long IDConfiguradorGestaoOportunidadesSituacaoUsuarios)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                    $@"SELECT {GetStringPersistableAttributes()}
                               FROM CONFIGURADORGESTAOOPORTUNIDADESSITUACAOUSUARIOS
                               WHERE IDCONFIGURADORGESTAOOPORTUNIDADESSITUACAOUSUARIOS = @IDCONFIGURADORGESTAOOPORTUNIDADESSITUACAOUSUARIOS";

                oSQL.ParamByName["IDCONFIGURADORGESTAOOPORTUNIDADESSITUACAOUSUARIOS"] = IDConfiguradorGestaoOportunidadesSituacaoUsuarios;

                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesSituacaoUsuarios>();
            }
        }

        /// <summary>
        /// Returns the first row for the given permitted user, or null. If the user appears in
        /// several rows, the query sets no order, so which row comes back is not fixed.
        /// </summary>
        public async Task<ConfiguradorGestaoOportunidadesSituacaoUsuarios> GetByIDUsuarioPermitidoAsync(long IDUsuarioPermitido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                    $@"SELECT {GetStringPersistableAttributes()}
                               FROM CONFIGURADORGESTAOOPORTUNIDADESSITUACAOUSUARIOS
                               WHERE IDUSUARIOPERMITIDO = @IDUSUARIOPERMITIDO";

                oSQL.ParamByName["IDUSUARIOPERMITIDO"] = IDUsuarioPermitido;

                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGestaoOportunidadesSituacaoUsuarios>(false);
            }
        }

        /// <summary>
        /// Uses the same SQL as GetByIDUsuarioPermitidoAsync, so a change to one query should be
        /// made in both.
        /// </summary>
        public ConfiguradorGestaoOportunidadesSituacaoUsuarios GetByIDUsuarioPermitido(long IDUsuarioPermitido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                    $@"SELECT {GetStringPersistableAttributes()}
                               FROM CONFIGURADORGESTAOOPORTUNIDADESSITUACAOUSUARIOS
                               WHERE IDUSUARIOPERMITIDO = @IDUSUARIOPERMITIDO";

                oSQL.ParamByName["IDUSUARIOPERMITIDO"] = IDUsuarioPermitido;

                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesSituacaoUsuarios>();
            }
        }

        public List<ConfiguradorGestaoOportunidadesSituacaoUsuarios> GetListConfiguradorGestaoOportunidadesSituacaoUsuarios()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // There is no filter, so every row of the table is listed.
                oSQL.SQL =
                    $@"SELECT {GetStringPersistableAttributes()}
                               FROM CONFIGURADORGESTAOOPORTUNIDADESSITUACAOUSUARIOS";

                return oSQL.Open<ConfiguradorGestaoOportunidadesSituacaoUsuarios>();
            }
        }

        public void Salvar(ConfiguradorGestaoOportunidadesSituacaoUsuarios ConfiguradorGestaoOportunidadesSituacaoUsuarios)
        {
            // Unlike several other configurator DAOs, no -1 check assigns an id or audit fields
            // here. The entity is saved as the caller left it.
            SaveChanges(ConfiguradorGestaoOportunidadesSituacaoUsuarios);
        }

        public void Remover(long IDConfiguradorGestaoOportunidadesSituacaoUsuarios)
        {
            // The id goes straight to the inherited Remove, with no check here that the row
            // exists.
            Remove(IDConfiguradorGestaoOportunidadesSituacaoUsuarios);
        }
        #endregion
    }
}
