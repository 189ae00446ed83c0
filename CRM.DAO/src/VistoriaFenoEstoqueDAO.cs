/*
 * Reads, saves and deletes the Feno stock rows (VISTORIAFENOESTOQUE) of a dairy herd inspection,
 * keyed by the inspection id and the Feno product id. Each read opens its own query object from
 * Contexto.Util on the DAO's TransactionDB, sets the SQL text and named parameters, and disposes
 * the query when its using block ends. Only the list read joins PRODUTO to add the product
 * description. The single-record reads return the table's own columns alone. Saving and deleting
 * are handed straight to the AbstractDAO base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace CRM.DAO.dao
{
    public class VistoriaFenoEstoqueDAO : AbstractDAO<VistoriaFenoEstoque>
    {
        /// <summary>
        /// Passes the optional transaction and controller to AbstractDAO, so every query below runs
        /// inside whatever TransactionDB the caller supplied, or none when it is left null.
        /// </summary>
        public VistoriaFenoEstoqueDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        #region Auxiliares
        /// <summary>
        /// Builds the base SELECT over VISTORIAFENOESTOQUE. With a null id every row stays
        /// selectable; with an id the query is narrowed to that primary key.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDVistoriaFenoEstoque = null)
        {
            oSQL.SQL = @"SELECT IDVISTORIAFENOESTOQUE,
                                    IDVISTORIAREBANHOLEITEIRO,
                                    IDPRODUTOFeno,
                                    DATAESTOQUE,
                                    ESTOQUE
                            FROM VISTORIAFENOESTOQUE
                           WHERE 1 = 1 ";
            // WHERE 1 = 1 above lets this optional filter be appended as a plain AND clause
            // without checking whether a WHERE already exists.
            if (IDVistoriaFenoEstoque.HasValue)
            {
                oSQL.SQL += " AND IDVISTORIAFENOESTOQUE = @IDVISTORIAFENOESTOQUE ";
                oSQL.ParamByName["IDVISTORIAFENOESTOQUE"] = IDVistoriaFenoEstoque;
            }
        }
        #endregion

        /// <summary>
        /// Hands the entity to the base SaveChangesAsync; whether that inserts or updates is
        /// decided there, not here.
        /// </summary>
        public async Task SalvarAsync(VistoriaFenoEstoque vistoriaFenoEstoque)
        {
            await this.SaveChangesAsync(vistoriaFenoEstoque);
        }
        /// <summary>
        /// Lists the Feno stock rows of one inspection, adding P.DESCRICAO as DESCRICAOPRODUTO. The
        /// INNER JOIN drops any row whose IDPRODUTOFeno has no matching PRODUTO.
        /// </summary>
        public async Task<List<VistoriaFenoEstoque>> GetVistoriaFenoEstoqueAsync(long idVistoriaRebanhoLeitiero)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                    VFE.IDVISTORIAFENOESTOQUE,
                                    VFE.IDVISTORIAREBANHOLEITEIRO,
                                    VFE.IDPRODUTOFeno,
                                    VFE.DATAESTOQUE,
                                    VFE.ESTOQUE,
                                    P.DESCRICAO AS DESCRICAOPRODUTO
                               FROM VISTORIAFENOESTOQUE VFE           
                               INNER JOIN PRODUTO P ON P.IDPRODUTO = VFE.IDPRODUTOFeno
                              WHERE VFE.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIAREBANHOLEITEIRO";

                oSQL.ParamByName["IDVISTORIAREBANHOLEITEIRO"] = idVistoriaRebanhoLeitiero;

                return await oSQL.OpenAsync<VistoriaFenoEstoque>();
            }
        }
        /// <summary>
        /// Finds the stock row for one Feno product within one inspection. Both values are bound by
        /// parameter name, so their order in the WHERE clause does not matter.
        /// </summary>
        public async Task<VistoriaFenoEstoque> GetVistoriaFenoEstoquePorIdVistoriaEIDFenoAsync(long IdVistoria, long idFeno)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                    VFE.IDVISTORIAFENOESTOQUE,
                                    VFE.IDVISTORIAREBANHOLEITEIRO,
                                    VFE.IDPRODUTOFeno,
                                    VFE.DATAESTOQUE,
                                    VFE.ESTOQUE
                               FROM VISTORIAFENOESTOQUE VFE           
                              WHERE VFE.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIA AND VFE.IDPRODUTOFeno = @IDPRODUTOFeno";
                oSQL.ParamByName["IDVISTORIA"] = IdVistoria;
                oSQL.ParamByName["IDPRODUTOFeno"] = idFeno;

                // There is no ORDER BY, so if the same inspection and product pair is stored
                // twice, the database decides which row comes first.
                return await oSQL.OpenFirstOrDefaultAsync<VistoriaFenoEstoque>();
            }
        }
        /// <summary>
        /// Uses the same filter as the list read but without the PRODUTO join, and returns a single
        /// record. When an inspection has several Feno products, only one of them comes back, in no
        /// set order.
        /// </summary>
        public async Task<VistoriaFenoEstoque> GetVistoriaFenoEstoquePorIDVistoriaAsync(long idVistoriaRebanhoLeitiero)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                    VFE.IDVISTORIAFENOESTOQUE,
                                    VFE.IDVISTORIAREBANHOLEITEIRO,
                                    VFE.IDPRODUTOFeno,
                                    VFE.DATAESTOQUE,
                                    VFE.ESTOQUE
                               FROM VISTORIAFENOESTOQUE VFE                              
                              WHERE VFE.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIAREBANHOLEITEIRO";

                oSQL.ParamByName["IDVISTORIAREBANHOLEITEIRO"] = idVistoriaRebanhoLeitiero;

                return await oSQL.OpenFirstOrDefaultAsync<VistoriaFenoEstoque>();
            }
        }
        /// <summary>
        /// Reuses PreparaSQLGet with the id supplied, so this query always carries the primary-key
        /// filter.
        /// </summary>
        public async Task<VistoriaFenoEstoque> GetPorIDAsync(long IDVistoriaFenoEstoque)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(oSQL, IDVistoriaFenoEstoque);

                return await oSQL.OpenFirstOrDefaultAsync<VistoriaFenoEstoque>();
            }
        }
        /// <summary>
        /// Passes the primary key to the base Remove and returns once that call returns.
        /// </summary>
        public async Task Excluir(long IDVistoriaFenoEstoque)
        {
            Remove(IDVistoriaFenoEstoque);
        }
    }
}
