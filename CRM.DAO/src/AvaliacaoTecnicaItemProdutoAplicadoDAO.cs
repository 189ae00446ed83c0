using CRM.DAO.interfaces;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe de acesso ao banco de dados da ENTIDADE <see cref="AvaliacaoTecnicaItemProdutoAplicado"/>
    /// </summary>
    public class AvaliacaoTecnicaItemProdutoAplicadoDAO : AbstractDAO<AvaliacaoTecnicaItemProdutoAplicado>
    {
        /// <summary>
        /// Construtor do <see cref="AvaliacaoTecnicaItemProdutoAplicadoDAO"/>
        /// </summary>
        /// <param name="TransactionDB">Conexão do banco de dados</param>
        /// <param name="Controller">Controle da sessão da aplicação</param>
        /// <param name="LimitResultados">Tamanho máximo de resultados da aplicação</param>
        public AvaliacaoTecnicaItemProdutoAplicadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Obtêm um objeto <see cref="AvaliacaoTecnicaItemProdutoAplicado"/>
        /// </summary>
        /// <param name="IDAvaliacaoTecnicaItemProdutoAplicado">Código da <see cref="AvaliacaoTecnicaItemProdutoAplicado"/></param>
        public AvaliacaoTecnicaItemProdutoAplicado Get(long IDAvaliacaoTecnicaItemProdutoAplicado) =>
            GetGeneric(IDAvaliacaoTecnicaItemProdutoAplicado);
        /// <summary>
        /// Obtêm um objeto <see cref="AvaliacaoTecnicaItemProdutoAplicado"/>
        /// </summary>
        /// <param name="IDAvaliacaoTecnicaItemProdutoAplicado">Código da <see cref="AvaliacaoTecnicaItemProdutoAplicado"/></param>
        public async Task<AvaliacaoTecnicaItemProdutoAplicado> GetAsync(long IDAvaliacaoTecnicaItemProdutoAplicado) => 
            await GetGenericAsync(IDAvaliacaoTecnicaItemProdutoAplicado);

        /// <summary>
        /// Salva um objeto <see cref="AvaliacaoTecnicaItemProdutoAplicado"/>
        /// </summary>
        /// <param name="AvaliacaoTecnicaItemProdutoAplicado">Objeto que será salvo</param>
        public void Salvar(AvaliacaoTecnicaItemProdutoAplicado AvaliacaoTecnicaItemProdutoAplicado) => 
            SaveChanges(AvaliacaoTecnicaItemProdutoAplicado);

        /// <summary>
        /// Exclui um objeto <see cref="AvaliacaoTecnicaItemProdutoAplicado"/>
        /// </summary>
        /// <param name="IDAvaliacaoTecnicaItemProdutoAplicado">Código da <see cref="AvaliacaoTecnicaItemProdutoAplicado"/></param>
        public void Excluir(long IDAvaliacaoTecnicaItemProdutoAplicado) => 
            Remove(IDAvaliacaoTecnicaItemProdutoAplicado);

        /// <summary>
        /// Lists the products applied to one applied item. The query object is created per call and
        /// disposed once the rows are read.
        /// </summary>
        public List<AvaliacaoTecnicaItemProdutoAplicado> GetListAvaliacaoTecnicaItemProdutoAplicado(long IDAvaliacaoTecnicaItemAplicado)
        {
            // The using block disposes the query even when Open throws.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The SQL is built by the same helper as the async overload, so both return
                // identical rows and ordering.
                PreparaSQLGetListAvaliacaoTecnicaItemProdutoAplicado(IDAvaliacaoTecnicaItemAplicado, oSQL);

                return oSQL.Open<AvaliacaoTecnicaItemProdutoAplicado>();
            }
        }
        /// <summary>
        /// Async counterpart. The await stays inside the using so the query is still alive while
        /// OpenAsync runs.
        /// </summary>
        public async Task<List<AvaliacaoTecnicaItemProdutoAplicado>> GetListAvaliacaoTecnicaItemProdutoAplicadoAsync(long IDAvaliacaoTecnicaItemAplicado)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListAvaliacaoTecnicaItemProdutoAplicado(IDAvaliacaoTecnicaItemAplicado, oSQL);

                // The result is awaited before the using block ends, so disposal happens only
                // after the rows are read.
                return await oSQL.OpenAsync<AvaliacaoTecnicaItemProdutoAplicado>(false);
            }
        }

        /// <summary>
        /// Builds the list query for one applied item. The parent id is a bound parameter, so the
        /// SQL text is the same for every call.
        /// </summary>
        private void PreparaSQLGetListAvaliacaoTecnicaItemProdutoAplicado(long IDAvaliacaoTecnicaItemAplicado, ISQLQuery oSQL)
        {
            // ORDER BY 1 sorts ascending by the first column GetStringPersistableAttributes emits.
            // There is no DISTINCT here, unlike the item list query.
            oSQL.SQL =
                            @"SELECT " + GetStringPersistableAttributes("CAI") + @"
                            FROM AVALIACAOTECNICAITEMPRODUTOAPLICADO CAI
                           WHERE CAI.IDAVALIACAOTECNICAITEMAPLICADO = @IDAVALIACAOTECNICAITEMAPLICADO 
                           ORDER BY 1";

            // The key must match the @IDAVALIACAOTECNICAITEMAPLICADO placeholder, or the query
            // runs with an unbound parameter.
            oSQL.ParamByName["IDAVALIACAOTECNICAITEMAPLICADO"] = IDAvaliacaoTecnicaItemAplicado;
        }

    }
}
