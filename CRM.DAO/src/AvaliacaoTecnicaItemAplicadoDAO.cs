using CRM.DAO.interfaces;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using static CRM.DAO.Contexto;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe de acesso ao banco de dados da ENTIDADE <see cref="AvaliacaoTecnicaItemAplicado"/>
    /// </summary>
    public class AvaliacaoTecnicaItemAplicadoDAO : AbstractDAO<AvaliacaoTecnicaItemAplicado>
    {
        /// <summary>
        /// Construtor do <see cref="AvaliacaoTecnicaItemAplicadoDAO"/>
        /// </summary>
        /// <param name="TransactionDB">Conexão do banco de dados</param>
        /// <param name="Controller">Controle da sessão da aplicação</param>
        /// <param name="LimitResultados">Tamanho máximo de resultados da aplicação</param>
        public AvaliacaoTecnicaItemAplicadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Obtêm um objeto <see cref="AvaliacaoTecnicaItemAplicado"/>
        /// </summary>
        /// <param name="IDAvaliacaoTecnicaItemAplicado">Código da <see cref="AvaliacaoTecnicaItemAplicado"/></param>
        public AvaliacaoTecnicaItemAplicado Get(long IDAvaliacaoTecnicaItemAplicado) =>
            GetGeneric(IDAvaliacaoTecnicaItemAplicado);
        /// <summary>
        /// Obtêm um objeto <see cref="AvaliacaoTecnicaItemAplicado"/>
        /// </summary>
        /// <param name="IDAvaliacaoTecnicaItemAplicado">Código da <see cref="AvaliacaoTecnicaItemAplicado"/></param>
        public async Task<AvaliacaoTecnicaItemAplicado> GetAsync(long IDAvaliacaoTecnicaItemAplicado) => 
            await GetGenericAsync(IDAvaliacaoTecnicaItemAplicado);

        /// <summary>
        /// Salva um objeto <see cref="AvaliacaoTecnicaItemAplicado"/>
        /// </summary>
        /// <param name="AvaliacaoTecnicaItemAplicado">Objeto que será salvo</param>
        public void Salvar(AvaliacaoTecnicaItemAplicado AvaliacaoTecnicaItemAplicado) => 
            SaveChanges(AvaliacaoTecnicaItemAplicado);

        /// <summary>
        /// Exclui um objeto <see cref="AvaliacaoTecnicaItemAplicado"/>
        /// </summary>
        /// <param name="IDAvaliacaoTecnicaItemAplicado">Código da <see cref="AvaliacaoTecnicaItemAplicado"/></param>
        public void Excluir(long IDAvaliacaoTecnicaItemAplicado) => 
            Remove(IDAvaliacaoTecnicaItemAplicado);

        /// <summary>
        /// Lists the items applied under one applied assessment. The query object is created per
        /// call and disposed when the list returns, and it runs on this DAO's TransactionDB.
        /// </summary>
        public List<AvaliacaoTecnicaItemAplicado> GetListAvaliacaoTecnicaItem(long IDAvaliacaoTecnicaAplicada)
        {
            // The using block disposes the query even if Open throws. The returned list stays
            // valid after disposal.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The SQL is built by the same helper as the async overload, so both return the
                // same rows in the same order.
                PreparaSQLGetListAvaliacaoTecnicaItemAplicado(IDAvaliacaoTecnicaAplicada, oSQL);

                return oSQL.Open<AvaliacaoTecnicaItemAplicado>();
            }
        }
        /// <summary>
        /// Async counterpart of GetListAvaliacaoTecnicaItem. The await stays inside the using so
        /// the query is not disposed before OpenAsync completes.
        /// </summary>
        public async Task<List<AvaliacaoTecnicaItemAplicado>> GetListAvaliacaoTecnicaItemAsync(long IDAvaliacaoTecnicaAplicada)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListAvaliacaoTecnicaItemAplicado(IDAvaliacaoTecnicaAplicada, oSQL);

                return await oSQL.OpenAsync<AvaliacaoTecnicaItemAplicado>(false);
            }

        }

        /// <summary>
        /// Builds the list query for one applied assessment. The id goes in as a bound parameter,
        /// not as text in the SQL.
        /// </summary>
        private void PreparaSQLGetListAvaliacaoTecnicaItemAplicado(long idavaliacaotecnicaaplicada, ISQLQuery oSQL)
        {
            // The sort direction depends on the runtime context. When Instance.ContextoSmart() is
            // true, rows come in descending order; otherwise the database's default ascending
            // order applies.
            string ordenacaoDecrescente = Instance.ContextoSmart() ? "DESC" : string.Empty;
            // DISTINCT drops rows whose selected columns are all equal. ORDER BY 1 sorts by
            // whichever column GetStringPersistableAttributes lists first, so changing that column
            // order changes the result order.
            oSQL.SQL =
                               @"SELECT DISTINCT " + GetStringPersistableAttributes("CAI") + @"
                            FROM AVALIACAOTECNICAITEMAPLICADO CAI
                           WHERE CAI.IDAVALIACAOTECNICAAPLICADA = @IDAVALIACAOTECNICAAPLICADA                 
                           ORDER BY 1 " + ordenacaoDecrescente;

            // The key must match the @IDAVALIACAOTECNICAAPLICADA placeholder in the SQL above.
            oSQL.ParamByName["IDAVALIACAOTECNICAAPLICADA"] = idavaliacaotecnicaaplicada;
        }

        /// <summary>
        /// Fetches items by a set of their own ids. Ids not found are simply absent from the
        /// result, and duplicates in the array return each row once.
        /// </summary>
        public List<AvaliacaoTecnicaItemAplicado> GetListByConfiguradorAvaliacaoTecnicaItem(long[] idsAvaliacaoTecnicaItemAplicado)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The ids are joined into the IN list as numbers, e.g. {3, 7, 12} gives "IN (3, 7,
                // 12)". An empty array leaves "IN ()", so callers must pass at least one id.
                oSQL.SQL =
                             @"SELECT " + GetStringPersistableAttributes("CAI") + @"
                                FROM AVALIACAOTECNICAITEMAPLICADO CAI
                               WHERE CAI.IDAVALIACAOTECNICAITEMAPLICADO IN (" + string.Join(", ", idsAvaliacaoTecnicaItemAplicado) + @") 
                               ORDER BY 1";

                return oSQL.Open<AvaliacaoTecnicaItemAplicado>();
            }
        }
    }
}
