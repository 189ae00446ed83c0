/*
 * Reads, saves and deletes the PreSecado stock rows (VISTORIAPRESECADOESTOQUE) attached to a dairy
 * herd inspection, addressed by inspection id, PreSecado product id or the row's own key. Every
 * read creates a query from Contexto.Util bound to the DAO's TransactionDB, fills the SQL and
 * named parameters, and disposes the query at the end of its using block. The list read is the
 * only one that joins PRODUTO for a description. Persistence and removal go through the
 * AbstractDAO base methods.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace CRM.DAO.dao
{
    public class VistoriaPreSecadoEstoqueDAO : AbstractDAO<VistoriaPreSecadoEstoque>
    {
        /// <summary>
        /// Forwards the optional transaction and controller to AbstractDAO; a caller that shares a
        /// TransactionDB makes these reads see its uncommitted work.
        /// </summary>
        public VistoriaPreSecadoEstoqueDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        #region Auxiliares
        /// <summary>
        /// Shared SELECT for the primary-key read. A null id leaves the query unfiltered apart from
        /// WHERE 1 = 1, which exists so the AND clause below can be appended without further
        /// checks.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDVistoriaPreSecadoEstoque = null)
        {
            oSQL.SQL = @"SELECT IDVISTORIAPreSecadoESTOQUE,
                                    IDVISTORIAREBANHOLEITEIRO,
                                    IDPRODUTOPreSecado,
                                    DATAESTOQUE,
                                    ESTOQUE
                            FROM VISTORIAPRESECADOESTOQUE
                           WHERE 1 = 1 ";
            if (IDVistoriaPreSecadoEstoque.HasValue)
            {
                oSQL.SQL += " AND IDVISTORIAPRESECADOESTOQUE = @IDVISTORIAPRESECADOESTOQUE ";
                oSQL.ParamByName["IDVISTORIAPRESECADOESTOQUE"] = IDVistoriaPreSecadoEstoque;
            }
        }
        #endregion

        /// <summary>
        /// Delegates to the base SaveChangesAsync; the choice between insert and update is made
        /// there.
        /// </summary>
        public async Task SalvarAsync(VistoriaPreSecadoEstoque vistoriaPreSecadoEstoque)
        {
            await this.SaveChangesAsync(vistoriaPreSecadoEstoque);
        }
        /// <summary>
        /// Returns all PreSecado stock rows of one inspection, each carrying the PRODUTO
        /// description as DESCRICAOPRODUTO. The INNER JOIN leaves out rows whose IDPRODUTOPRESECADO
        /// has no product record.
        /// </summary>
        public async Task<List<VistoriaPreSecadoEstoque>> GetVistoriaPreSecadoEstoqueAsync(long idVistoriaRebanhoLeitiero)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                    VPSE.IDVISTORIAPRESECADOESTOQUE,
                                    VPSE.IDVISTORIAREBANHOLEITEIRO,
                                    VPSE.IDPRODUTOPRESECADO,
                                    VPSE.DATAESTOQUE,
                                    VPSE.ESTOQUE,
                                    P.DESCRICAO AS DESCRICAOPRODUTO
                               FROM VISTORIAPRESECADOESTOQUE VPSE           
                               INNER JOIN PRODUTO P ON P.IDPRODUTO = VPSE.IDPRODUTOPRESECADO
                              WHERE VPSE.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIAREBANHOLEITEIRO";

                oSQL.ParamByName["IDVISTORIAREBANHOLEITEIRO"] = idVistoriaRebanhoLeitiero;

                return await oSQL.OpenAsync<VistoriaPreSecadoEstoque>();
            }
        }
        /// <summary>
        /// Looks up the stock row of one PreSecado product inside one inspection. The SQL compares
        /// both columns, so a different product in the same inspection never matches.
        /// </summary>
        public async Task<VistoriaPreSecadoEstoque> GetVistoriaPreSecadoEstoquePorIdVistoriaIDPreSecadoAsync(long idvistoria, long idPreSecado)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                    VPSE.IDVISTORIAPRESECADOESTOQUE,
                                    VPSE.IDVISTORIAREBANHOLEITEIRO,
                                    VPSE.IDPRODUTOPRESECADO,
                                    VPSE.DATAESTOQUE,
                                    VPSE.ESTOQUE
                               FROM VISTORIAPreSecadoESTOQUE VPSE           
                              WHERE VPSE.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIA AND VPSE.IDPRODUTOPRESECADO = @IDPRODUTOPRESECADO";

                // Parameter values are matched to the @ names in the SQL text by the key given
                // here.
                oSQL.ParamByName["IDVISTORIA"] = idvistoria;
                oSQL.ParamByName["IDPRODUTOPreSecado"] = idPreSecado;

                // No ORDER BY is present, so if the pair occurs more than once, which row is
                // returned depends on the database.
                return await oSQL.OpenFirstOrDefaultAsync<VistoriaPreSecadoEstoque>();
            }
        }
        /// <summary>
        /// Filters by inspection only and returns one record without the product description. An
        /// inspection holding several PreSecado products yields just one of them, in no fixed
        /// order.
        /// </summary>
        public async Task<VistoriaPreSecadoEstoque> GetVistoriaPreSecadoEstoquePorIDVistoriaAsync(long idVistoriaRebanhoLeitiero)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                    VPSE.IDVISTORIAPRESECADOESTOQUE,
                                    VPSE.IDVISTORIAREBANHOLEITEIRO,
                                    VPSE.IDPRODUTOPRESECADO,
                                    VPSE.DATAESTOQUE,
                                    VPSE.ESTOQUE
                               FROM VISTORIAPreSecadoESTOQUE VPSE                              
                              WHERE VPSE.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIAREBANHOLEITEIRO";

                oSQL.ParamByName["IDVISTORIAREBANHOLEITEIRO"] = idVistoriaRebanhoLeitiero;

                return await oSQL.OpenFirstOrDefaultAsync<VistoriaPreSecadoEstoque>();
            }
        }
        /// <summary>
        /// Goes through PreparaSQLGet with the id filled in, so the primary-key condition is always
        /// added.
        /// </summary>
        public async Task<VistoriaPreSecadoEstoque> GetPorIDAsync(long IDVistoriaPreSecadoEstoque)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(oSQL, IDVistoriaPreSecadoEstoque);

                return await oSQL.OpenFirstOrDefaultAsync<VistoriaPreSecadoEstoque>();
            }
        }
        /// <summary>
        /// Hands the key to the base Remove and finishes as soon as that call returns.
        /// </summary>
        public async Task Excluir(long IDVistoriaPreSecadoEstoque)
        {
            Remove(IDVistoriaPreSecadoEstoque);
        }
    }
}
