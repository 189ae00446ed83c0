using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe para registrar como funciona o escoamento de um parceiro
    /// </summary>
    public class EscoamentoProdutoPeriodoDAO : AbstractDAO<EscoamentoProdutoPeriodo>
    {
        /// <summary>
        /// Contrutor da EscoamentoProdutoPeriodoDAO
        /// </summary>
        public EscoamentoProdutoPeriodoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Busca Dados da entidade
        /// </summary>
        public EscoamentoProdutoPeriodo Get(long IDEscoamentoProdutoPeriodo)
        {
            return GetGeneric(IDEscoamentoProdutoPeriodo);
        }

        /// <summary>
        /// Salva a instancia da EscoamentoProdutoPeriodo no banco
        /// </summary>
        public async Task Salvar(EscoamentoProdutoPeriodo EscoamentoProdutoPeriodo)
        {
            // Unlike EscoamentoProdutoDAO.Salvar, this save is asynchronous. Callers must await it
            // before relying on the record being stored.
            await SaveChangesAsync(EscoamentoProdutoPeriodo);
        }

        /// <summary>
        /// Exclui a instancia da EscoamentoProdutoPeriodo no banco
        /// </summary>
        public void Excluir(long IDREscoamentoProdutoPeriodo)
        {
            Remove(IDREscoamentoProdutoPeriodo);
        }

        /// <summary>
        /// Retorna os períodos dos escoamentos dos produtos
        /// </summary>
        public List<EscoamentoProdutoPeriodo> GetListEscoamentoProdutoPeriodos(long IDEscoamentoProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                 // Sorting by the period's own ID gives the periods in insertion order, assuming
                 // IDs only ever grow. The blocking and asynchronous methods must keep the same
                 // SQL text so both return the same order.
                 oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("PE")}
                               FROM ESCOAMENTOPRODUTOPERIODO PE
                               WHERE PE.IDESCOAMENTOPRODUTO = @IDESCOAMENTOPRODUTO
                               ORDER BY IDESCOAMENTOPRODUTOPERIODO";

                // The parameter name must match the @IDESCOAMENTOPRODUTO placeholder, minus the @
                // sign. A product with no periods gives an empty list.
                oSQL.ParamByName["IDESCOAMENTOPRODUTO"] = IDEscoamentoProduto;
                return oSQL.Open<EscoamentoProdutoPeriodo>();
            }
        }

        /// <summary>
        /// Retorna os períodos dos escoamentos dos produtos assíncrono
        /// </summary>
        public async Task<List<EscoamentoProdutoPeriodo>> GetListEscoamentoProdutoPeriodosAsync(long IDEscoamentoProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                 oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("PE")}
                               FROM ESCOAMENTOPRODUTOPERIODO PE
                               WHERE PE.IDESCOAMENTOPRODUTO = @IDESCOAMENTOPRODUTO
                               ORDER BY IDESCOAMENTOPRODUTOPERIODO";

                oSQL.ParamByName["IDESCOAMENTOPRODUTO"] = IDEscoamentoProduto;
                // The await stays inside the using block so the query outlives the asynchronous
                // read.
                return await oSQL.OpenAsync<EscoamentoProdutoPeriodo>();
            }
        }
    }
}
