/*
 * Reads, saves and deletes the Silagem stock rows (VISTORIASILAGEMESTOQUE) of a dairy herd
 * inspection. Unlike the other stock tables, these rows also carry DATAESTOQUEFUTURO and
 * ESTOQUEFUTURO beside the current date and stock, and every SELECT here returns both pairs. Each
 * read opens a query from Contexto.Util on the DAO's TransactionDB, binds named parameters and
 * disposes the query when its using block ends. Only the per-inspection list joins PRODUTO for a
 * description. Saving and deleting go to the AbstractDAO base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class VistoriaSilagemEstoqueDAO : AbstractDAO<VistoriaSilagemEstoque>
    {
        /// <summary>
        /// Passes the optional transaction and controller to AbstractDAO, so these queries share
        /// the caller's TransactionDB when one is given.
        /// </summary>
        public VistoriaSilagemEstoqueDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        #region Auxiliares
        /// <summary>
        /// Base SELECT for the primary-key read, including the future date and stock columns. With
        /// a null IDVistoriaSilageEstoque nothing narrows the rows; WHERE 1 = 1 lets the AND clause
        /// be appended unconditionally when an id is given.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDVistoriaSilageEstoque = null)
        {
            oSQL.SQL = @"SELECT IDVISTORIASILAGEMESTOQUE,
                                    IDVISTORIAREBANHOLEITEIRO,
                                    IDPRODUTOSILAGEM,
                                    DATAESTOQUE,
                                    DATAESTOQUEFUTURO,
                                    ESTOQUE,
                                    ESTOQUEFUTURO
                            FROM VISTORIASILAGEMESTOQUE
                           WHERE 1 = 1 ";
            if (IDVistoriaSilageEstoque.HasValue)
            {
                oSQL.SQL += " AND IDVISTORIASILAGEMESTOQUE = @IDVISTORIASILAGEMESTOQUE ";
                oSQL.ParamByName["IDVISTORIASILAGEMESTOQUE"] = IDVistoriaSilageEstoque;
            }
        }
        #endregion

        /// <summary>
        /// Delegates to the base SaveChangesAsync; that method chooses between insert and update.
        /// </summary>
        public async Task SalvarAsync(VistoriaSilagemEstoque vistoriaSilagemEstoque)
        {
            await this.SaveChangesAsync(vistoriaSilagemEstoque);
        }
        /// <summary>
        /// Lists every Silagem stock row of one inspection, both current and future values, with
        /// the PRODUTO description as DESCRICAOPRODUTO. The INNER JOIN leaves out rows whose
        /// IDPRODUTOSILAGEM has no product.
        /// </summary>
        public async Task<List<VistoriaSilagemEstoque>> GetVistoriaSilagemEstoqueAsync(long idVistoriaRebanhoLeitiero)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                    VSE.IDVISTORIASILAGEMESTOQUE,
                                    VSE.IDVISTORIAREBANHOLEITEIRO,
                                    VSE.IDPRODUTOSILAGEM,
                                    VSE.DATAESTOQUE,
                                    VSE.DATAESTOQUEFUTURO,
                                    VSE.ESTOQUE,
                                    VSE.ESTOQUEFUTURO,
                                    P.DESCRICAO AS DESCRICAOPRODUTO
                               FROM VISTORIASILAGEMESTOQUE VSE           
                               INNER JOIN PRODUTO P ON P.IDPRODUTO = VSE.IDPRODUTOSILAGEM
                              WHERE VSE.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIAREBANHOLEITEIRO";

                oSQL.ParamByName["IDVISTORIAREBANHOLEITEIRO"] = idVistoriaRebanhoLeitiero;

                return await oSQL.OpenAsync<VistoriaSilagemEstoque>();
            }
        }
        /// <summary>
        /// Fetches the stock row for one Silagem product in one inspection. Here the inspection id
        /// is bound under IDVISTORIAREBANHOLEITEIRO, the same name the SQL text uses.
        /// </summary>
        public async Task<VistoriaSilagemEstoque> GetVistoriaSilagemEstoquePorIDVistoriaEIDSilagemAsync(long idvistoria, long idSilagem)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                    VSE.IDVISTORIASILAGEMESTOQUE,
                                    VSE.IDVISTORIAREBANHOLEITEIRO,
                                    VSE.IDPRODUTOSILAGEM,
                                    VSE.DATAESTOQUE,
                                    VSE.DATAESTOQUEFUTURO,
                                    VSE.ESTOQUE,
                                    VSE.ESTOQUEFUTURO
                               FROM VISTORIASILAGEMESTOQUE VSE           
                              WHERE VSE.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIAREBANHOLEITEIRO AND VSE.IDPRODUTOSILAGEM = @IDPRODUTOSILAGEM";

                oSQL.ParamByName["IDVISTORIAREBANHOLEITEIRO"] = idvistoria;
                oSQL.ParamByName["IDPRODUTOSILAGEM"] = idSilagem;

                // No ORDER BY is given, so if the inspection and product pair appears twice, the
                // database picks which row comes first.
                return await oSQL.OpenFirstOrDefaultAsync<VistoriaSilagemEstoque>();
            }
        }
        /// <summary>
        /// Filters by inspection only, without the PRODUTO join, and returns a single record. An
        /// inspection with several Silagem products yields one of them, in no fixed order.
        /// </summary>
        public async Task<VistoriaSilagemEstoque> GetVistoriaSilagemEstoquePorIDVistoriaAsync(long idVistoriaRebanhoLeitiero)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                    VSE.IDVISTORIASILAGEMESTOQUE,
                                    VSE.IDVISTORIAREBANHOLEITEIRO,
                                    VSE.IDPRODUTOSILAGEM,
                                    VSE.DATAESTOQUE,
                                    VSE.DATAESTOQUEFUTURO,
                                    VSE.ESTOQUE,
                                    VSE.ESTOQUEFUTURO
                               FROM VISTORIASILAGEMESTOQUE VSE                              
                              WHERE VSE.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIAREBANHOLEITEIRO";

                oSQL.ParamByName["IDVISTORIAREBANHOLEITEIRO"] = idVistoriaRebanhoLeitiero;

                return await oSQL.OpenFirstOrDefaultAsync<VistoriaSilagemEstoque>();
            }
        }
        /// <summary>
        /// Builds its SQL through PreparaSQLGet with the id supplied, so the primary-key filter is
        /// always added.
        /// </summary>
        public async Task<VistoriaSilagemEstoque> GetPorIDAsync(long IDVistoriaSilagemEstoque)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(oSQL, IDVistoriaSilagemEstoque);

                return await oSQL.OpenFirstOrDefaultAsync<VistoriaSilagemEstoque>();
            }
        }
        /// <summary>
        /// Passes the key to the base Remove and returns once that call returns.
        /// </summary>
        public async Task Excluir(long IDVistoriaSilagemEstoque)
        {
            Remove(IDVistoriaSilagemEstoque);
        }
    }
}
