/*
 * Reads, checks, saves and deletes CONFIGURADORPEDIDOMULTISELECAO records, using generic helpers
 * from AbstractDAO alongside hand-written SQL. GetFirst and GetFirstAsync share
 * PreparaSQLGetFirst, and GetByIDConfiguradorPedidoMultiSelecaolong binds its key as a named
 * parameter. Salvar sets the creation data only when the record does not exist yet.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorPedidoMultiSelecaoDAO : AbstractDAO<ConfiguradorPedidoMultiSelecao>
    {
        public ConfiguradorPedidoMultiSelecaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Delegates to GetGenericAsync with the given key, so no SQL is written here.
        /// </summary>
        public async Task<ConfiguradorPedidoMultiSelecao> GetAsync(long IDConfiguradorAvaliacao)
        {  
            return await this.GetGenericAsync(IDConfiguradorAvaliacao);
        }

        public ConfiguradorPedidoMultiSelecao GetFirst()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFirst(oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorPedidoMultiSelecao>();
            }
        }

        public async Task<ConfiguradorPedidoMultiSelecao> GetFirstAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFirst(oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorPedidoMultiSelecao>(false);
            }
        }

        /// <summary>
        /// Builds an entity that carries only the key, so GetGenericExistsAsync can test for it.
        /// All other fields stay at their defaults.
        /// </summary>
        public async Task<bool> GetExistsAsync(long IDConfiguradorPedidoMultiSelecao)
        {
            ConfiguradorPedidoMultiSelecao oConfiguradorPedidoMultiSelecao = new ConfiguradorPedidoMultiSelecao() { IDConfiguradorPedidoMultiSelecao = IDConfiguradorPedidoMultiSelecao };
            return await GetGenericExistsAsync(oConfiguradorPedidoMultiSelecao);
        }

        public ConfiguradorPedidoMultiSelecao GetByIDConfiguradorPedidoMultiSelecaolong(Int64 IDConfiguradorPedidoMultiSelecao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Columns are prefixed with alias R to match the FROM clause. The ID is passed as
                // the @IDCONFIGURADORPEDIDOMULTISELECAO parameter set on the next line, not
                // written into the text.
                oSQL.SQL = $@"SELECT
                                    {GetStringPersistableAttributes("R")}
                             FROM
                                 CONFIGURADORPEDIDOMULTISELECAO R
                             WHERE
                                 R.IDCONFIGURADORPEDIDOMULTISELECAO = @IDCONFIGURADORPEDIDOMULTISELECAO";
                oSQL.ParamByName["IDCONFIGURADORPEDIDOMULTISELECAO"] = IDConfiguradorPedidoMultiSelecao;
                return oSQL.OpenFirstOrDefault<ConfiguradorPedidoMultiSelecao>();
            }
        }

        public void Salvar(ConfiguradorPedidoMultiSelecao ConfiguradorPedidoMultiSelecao)
        {
            // The existence check must run before SaveChanges, because once the record is saved it
            // would exist and never get its creation stamp. A new record takes DataHoraCadastro
            // and IDUsuarioCadastro from Contexto.Instance, while an existing one keeps whatever
            // values the caller set.
            if (!GetGenericExists(ConfiguradorPedidoMultiSelecao))
            {
                ConfiguradorPedidoMultiSelecao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                ConfiguradorPedidoMultiSelecao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            SaveChanges(ConfiguradorPedidoMultiSelecao);
        }

        public void Excluir(Int64 IDConfiguradorPedidoMultiSelecao)
        {
            Remove(IDConfiguradorPedidoMultiSelecao);
        }

        /// <summary>
        /// Ordering by the key and keeping one row returns the record with the lowest
        /// IDCONFIGURADORPEDIDOMULTISELECAO. With IDs 3, 8 and 5, GetFirst returns 3.
        /// </summary>
        void PreparaSQLGetFirst(ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                               FROM CONFIGURADORPEDIDOMULTISELECAO 
                              ORDER BY IDCONFIGURADORPEDIDOMULTISELECAO LIMIT 1";
        }
    }
}
