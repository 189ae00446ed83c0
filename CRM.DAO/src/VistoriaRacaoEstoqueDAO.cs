/*
 * Reads, saves and deletes the Racao stock rows (VISTORIARACAOESTOQUE) belonging to a dairy herd
 * inspection. Each query method opens a fresh query object on the DAO's TransactionDB, writes its
 * SELECT, binds parameters by name, and disposes the query when the using block closes. The
 * per-inspection list joins PRODUTO to add the description, while the single-row lookups read only
 * the stock table. SalvarAsync and Excluir hand their work to the AbstractDAO base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace CRM.DAO.dao
{
    public class VistoriaRacaoEstoqueDAO : AbstractDAO<VistoriaRacaoEstoque>
    {
        /// <summary>
        /// Stores the optional transaction and controller through the base constructor; leaving
        /// them null makes each query run without a shared transaction as far as this class goes.
        /// </summary>
        public VistoriaRacaoEstoqueDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        #region Auxiliares
        /// <summary>
        /// Builds the base SELECT over VISTORIARACAOESTOQUE, optionally narrowed by primary key.
        /// WHERE 1 = 1 lets that narrowing be appended as an AND without deciding whether a WHERE
        /// is needed.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDVistoriaRacaoEstoque = null)
        {
            oSQL.SQL = @"SELECT IDVISTORIARACAOESTOQUE,
                                    IDVISTORIAREBANHOLEITEIRO,
                                    IDPRODUTORACAO,
                                    DATAESTOQUE,
                                    ESTOQUE
                            FROM VISTORIARACAOESTOQUE
                           WHERE 1 = 1 ";
            if (IDVistoriaRacaoEstoque.HasValue)
            {
                oSQL.SQL += " AND IDVISTORIARACAOESTOQUE = @IDVISTORIARacaoESTOQUE ";
                oSQL.ParamByName["IDVISTORIARACAOESTOQUE"] = IDVistoriaRacaoEstoque;
            }
        }
        #endregion

        /// <summary>
        /// Passes the entity to the base SaveChangesAsync, which decides between insert and update.
        /// </summary>
        public async Task SalvarAsync(VistoriaRacaoEstoque vistoriaracaoEstoque)
        {
            await this.SaveChangesAsync(vistoriaracaoEstoque);
        }
        /// <summary>
        /// Lists every Racao stock row of one inspection with DESCRICAOPRODUTO taken from PRODUTO.
        /// The INNER JOIN excludes rows whose IDPRODUTORacao has no product match.
        /// </summary>
        public async Task<List<VistoriaRacaoEstoque>> GetVistoriaRacaoEstoqueAsync(long idVistoriaRebanhoLeitiero)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                    VRE.IDVISTORIARACAOESTOQUE,
                                    VRE.IDVISTORIAREBANHOLEITEIRO,
                                    VRE.IDPRODUTORacao,
                                    VRE.DATAESTOQUE,
                                    VRE.ESTOQUE,
                                    P.DESCRICAO AS DESCRICAOPRODUTO
                               FROM VISTORIARACAOESTOQUE VRE           
                               INNER JOIN PRODUTO P ON P.IDPRODUTO = VRE.IDPRODUTORacao
                              WHERE VRE.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIAREBANHOLEITEIRO";

                oSQL.ParamByName["IDVISTORIAREBANHOLEITEIRO"] = idVistoriaRebanhoLeitiero;

                return await oSQL.OpenAsync<VistoriaRacaoEstoque>();
            }
        }
        /// <summary>
        /// Selects the stock row for a single Racao product within a single inspection. Both
        /// conditions must hold for a row to be returned.
        /// </summary>
        public async Task<VistoriaRacaoEstoque> GetVistoriaRacaoEstoquePorIdVistoriaEIDRacaoAsync(long idVistoria, long idRacao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                    VRE.IDVISTORIARACAOESTOQUE,
                                    VRE.IDVISTORIAREBANHOLEITEIRO,
                                    VRE.IDPRODUTORACAO,
                                    VRE.DATAESTOQUE,
                                    VRE.ESTOQUE
                               FROM VISTORIARACAOESTOQUE VRE           
                              WHERE VRE.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIA AND VRE.IDPRODUTORACAO = @IDPRODUTORACAO";

                oSQL.ParamByName["IDVISTORIA"] = idVistoria;
                oSQL.ParamByName["IDPRODUTORACAO"] = idRacao;

                // With no ORDER BY, duplicate inspection and product pairs would leave the choice
                // of row to the database.
                return await oSQL.OpenFirstOrDefaultAsync<VistoriaRacaoEstoque>();
            }
        }
        /// <summary>
        /// Applies the inspection filter alone and returns one record without a description. If
        /// several Racao products were recorded for the inspection, only one comes back, in no set
        /// order.
        /// </summary>
        public async Task<VistoriaRacaoEstoque> GetVistoriaRacaoEstoquePorIDVistoriaAsync(long idVistoriaRebanhoLeitiero)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                    VRE.IDVISTORIARACAOESTOQUE,
                                    VRE.IDVISTORIAREBANHOLEITEIRO,
                                    VRE.IDPRODUTORACAO,
                                    VRE.DATAESTOQUE,
                                    VRE.ESTOQUE
                               FROM VISTORIARACAOESTOQUE VRE                              
                              WHERE VRE.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIAREBANHOLEITEIRO";

                oSQL.ParamByName["IDVISTORIAREBANHOLEITEIRO"] = idVistoriaRebanhoLeitiero;

                return await oSQL.OpenFirstOrDefaultAsync<VistoriaRacaoEstoque>();
            }
        }
        /// <summary>
        /// Delegates SQL building to PreparaSQLGet with the id supplied, so the primary-key
        /// condition is always present.
        /// </summary>
        public async Task<VistoriaRacaoEstoque> GetPorIDAsync(long IDVistoriaRacaoEstoque)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(oSQL, IDVistoriaRacaoEstoque);

                return await oSQL.OpenFirstOrDefaultAsync<VistoriaRacaoEstoque>();
            }
        }
        /// <summary>
        /// Sends the key to the base Remove and returns when that call returns.
        /// </summary>
        public async Task Excluir(long IDVistoriaRacaoEstoque)
        {
            Remove(IDVistoriaRacaoEstoque);
        }
    }
}
