using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe para registrar como funciona o escoamento de um parceiro
    /// </summary>
    public class EscoamentoProdutoDAO : AbstractDAO<EscoamentoProduto>
    {
        /// <summary>
        /// Contrutor da EscoamentoProdutoDAO
        /// </summary>
        public EscoamentoProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Método responsável por preencher o ISQLQuery
        /// </summary>
        private void PreparaSQLGetListEscoamentoProduto(long IDEscoamentoParceiro, ISQLQuery oSQL, List<long> IDsProdutos = null)
        {
            // With no product IDs, whether null or an empty list, the filter stays empty and every
            // product of the partner is returned. A list of one or more IDs narrows the result to
            // those products.
            string sWhereProdutos = string.Empty;
            if (IDsProdutos != null && IDsProdutos.Count > 0)
                sWhereProdutos = " AND PRO.IDPRODUTO IN (" + string.Join(",", IDsProdutos) + ")";

            // The product IDs are joined straight into the SQL text, not bound as parameters.
            // Because they are longs the text holds only digits, commas and minus signs. Each
            // distinct list gives a different statement text.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("PRO")}
                               FROM ESCOAMENTOPRODUTO PRO
                               WHERE PRO.IDESCOAMENTOPARCEIRO = @IDESCOAMENTOPARCEIRO
                               {sWhereProdutos}";

            // The partner ID is bound as a parameter. Its name must match the
            // @IDESCOAMENTOPARCEIRO placeholder, minus the @ sign.
            oSQL.ParamByName["IDESCOAMENTOPARCEIRO"] = IDEscoamentoParceiro;
        }

        /// <summary>
        /// Busca Dados da entidade
        /// </summary>
        public EscoamentoProduto Get(long IDEscoamentoProduto)
        {
            return GetGeneric(IDEscoamentoProduto);
        }

        /// <summary>
        /// Busca Dados da entidade assíncrono
        /// </summary>
        public async Task<EscoamentoProduto> GetAsync(long IDEscoamentoProduto)
        {
            return await GetGenericAsync(IDEscoamentoProduto);
        }

        /// <summary>
        /// Retorna os escoamentos dos produtos
        /// </summary>
        public List<EscoamentoProduto> GetListEscoamentoProduto(long IDEscoamentoParceiro, List<long> IDsProdutos = null)
        {
            // The query is disposed when the block ends. The returned list has already been read
            // by then.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGetListEscoamentoProduto(IDEscoamentoParceiro, oSQL, IDsProdutos);
                // This query has no ORDER BY, so the row order is whatever the database yields and
                // is not guaranteed.
                return oSQL.Open<EscoamentoProduto>();
            }
        }

        /// <summary>
        /// Retorna os escoamentos dos produtos assíncrono
        /// </summary>
        public async Task<List<EscoamentoProduto>> GetListEscoamentoProdutoAsync(long IDEscoamentoParceiro, List<long> IDsProdutos = null)
        {
            // The await sits inside the using block, so the query is disposed only after the rows
            // have been read.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGetListEscoamentoProduto(IDEscoamentoParceiro, oSQL, IDsProdutos);
                return await oSQL.OpenAsync<EscoamentoProduto>();
            }
        }

        /// <summary>
        /// Salva a instancia da EscoamentoProduto no banco
        /// </summary>
        public void Salvar(EscoamentoProduto EscoamentoProduto)
        {
            SaveChanges(EscoamentoProduto);
        }

        /// <summary>
        /// Exclui a instancia da EscoamentoProduto no banco
        /// </summary>
        public void Excluir(long IDREscoamentoProduto)
        {
            Remove(IDREscoamentoProduto);
        }

    }
}
