using CRM.DAO.interfaces;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe de acesso ao banco de dados da ENTIDADE <see cref="AvaliacaoTecnicaProdutoAplicado"/>
    /// </summary>
    public class AvaliacaoTecnicaProdutoAplicadoDAO : AbstractDAO<AvaliacaoTecnicaProdutoAplicado>
    {
        /// <summary>
        /// Construtor do <see cref="AvaliacaoTecnicaProdutoAplicadoDAO"/>
        /// </summary>
        /// <param name="TransactionDB">Conexão do banco de dados</param>
        /// <param name="Controller">Controle da sessão da aplicação</param>
        /// <param name="LimitResultados">Tamanho máximo de resultados da aplicação</param>
        public AvaliacaoTecnicaProdutoAplicadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Obtêm um objeto <see cref="AvaliacaoTecnicaProdutoAplicado"/>
        /// </summary>
        /// <param name="IDAvaliacaoTecnicaProdutoAplicado">Código da <see cref="AvaliacaoTecnicaProdutoAplicado"/></param>
        public AvaliacaoTecnicaProdutoAplicado Get(long IDAvaliacaoTecnicaProdutoAplicado) =>
            GetGeneric(IDAvaliacaoTecnicaProdutoAplicado);
        /// <summary>
        /// Obtêm um objeto <see cref="AvaliacaoTecnicaProdutoAplicado"/>
        /// </summary>
        /// <param name="IDAvaliacaoTecnicaProdutoAplicado">Código da <see cref="AvaliacaoTecnicaProdutoAplicado"/></param>
        public async Task<AvaliacaoTecnicaProdutoAplicado> GetAsync(long IDAvaliacaoTecnicaProdutoAplicado) => 
            await GetGenericAsync(IDAvaliacaoTecnicaProdutoAplicado);

        /// <summary>
        /// Salva um objeto <see cref="AvaliacaoTecnicaProdutoAplicado"/>
        /// </summary>
        /// <param name="avaliacaoTecnicaProdutoAplicado">Objeto que será salvo</param>
        public void Salvar(AvaliacaoTecnicaProdutoAplicado avaliacaoTecnicaProdutoAplicado) => 
            SaveChanges(avaliacaoTecnicaProdutoAplicado);

        /// <summary>
        /// Exclui um objeto <see cref="AvaliacaoTecnicaProdutoAplicado"/>
        /// </summary>
        /// <param name="IDAvaliacaoTecnicaProdutoAplicado">Código da <see cref="AvaliacaoTecnicaProdutoAplicado"/></param>
        public void Excluir(long IDAvaliacaoTecnicaProdutoAplicado) => 
            Remove(IDAvaliacaoTecnicaProdutoAplicado);

        /// <summary>
        /// Lists the products applied directly to one applied assessment, not per item. The query
        /// is created per call and disposed after reading.
        /// </summary>
        public List<AvaliacaoTecnicaProdutoAplicado> GetListAvaliacaoTecnicaProduto(long IDAvaliacaoTecnicaAplicada)
        {
            // The using block disposes the query even if Open throws.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The shared helper keeps the sync and async lists on the same SQL.
                PreparaSQLGetListAvaliacaoTecnicaProdutoAplicado(IDAvaliacaoTecnicaAplicada, oSQL);

                return oSQL.Open<AvaliacaoTecnicaProdutoAplicado>();
            }
        }
        /// <summary>
        /// Async counterpart. The await stays inside the using so disposal waits for OpenAsync to
        /// complete.
        /// </summary>
        public async Task<List<AvaliacaoTecnicaProdutoAplicado>> GetListAvaliacaoTecnicaProdutoAsync(long IDAvaliacaoTecnicaAplicada)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListAvaliacaoTecnicaProdutoAplicado(IDAvaliacaoTecnicaAplicada, oSQL);

                return await oSQL.OpenAsync<AvaliacaoTecnicaProdutoAplicado>(false);
            }
        }

        /// <summary>
        /// Builds the product list query for one applied assessment. This query has no ORDER BY, so
        /// row order is whatever the database returns and callers should not rely on it.
        /// </summary>
        private void PreparaSQLGetListAvaliacaoTecnicaProdutoAplicado(long idavaliacaotecnicaaplicada, ISQLQuery oSQL)
        {
            // Unlike the item query, this SELECT has no DISTINCT and no context-dependent sort
            // direction.
            oSQL.SQL =
                            @"SELECT " + GetStringPersistableAttributes("CAI") + @"
                            FROM AVALIACAOTECNICAPRODUTOAPLICADO CAI
                           WHERE CAI.IDAVALIACAOTECNICAAPLICADA = @IDAVALIACAOTECNICAAPLICADA";

            // The key must match the @IDAVALIACAOTECNICAAPLICADA placeholder in the SQL above.
            oSQL.ParamByName["IDAVALIACAOTECNICAAPLICADA"] = idavaliacaotecnicaaplicada;
        }

        /// <summary>
        /// Fetches applied products by their own ids. Missing ids are absent from the result, and
        /// the result has no fixed order because the query has no ORDER BY.
        /// </summary>
        public List<AvaliacaoTecnicaProdutoAplicado> GetListByConfiguradorAvaliacaoTecnicaItem(long[] idsavaliacaotecnicaprodutoaplicado)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The ids are joined as numbers, e.g. {5, 9} gives "IN (5, 9)". An empty array
                // produces "IN ()", so at least one id is required.
                oSQL.SQL =
                            @"SELECT " + GetStringPersistableAttributes("CAI") + @"
                                FROM AVALIACAOTECNICAPRODUTOAPLICADO CAI
                               WHERE CAI.IDAVALIACAOTECNICAPRODUTOAPLICADO IN (" + string.Join(", ", idsavaliacaotecnicaprodutoaplicado) + @")";

                return oSQL.Open<AvaliacaoTecnicaProdutoAplicado>();
            }
        }
    }
}
