/*
 * Reads and writes the product rows attached to a PVCAMPANHAOFERTA campaign, on top of the generic
 * AbstractDAO base. Each query opens its own ISQLQuery on the DAO's TransactionDB, sets the SQL
 * text and named parameters, and maps the rows to PVCampanhaOfertaProduto. The sync and async list
 * methods share one SQL builder, so they return the same rows. GetVigenteByIDProdutoAsync builds
 * its WHERE clause from fixed text plus optional fragments chosen by its safra and partner-type
 * arguments. Salvar sets the creation stamps only on records the base class does not find yet,
 * then hands the write to the base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// PVCampanhaOfertaProdutoDAO
    /// </summary>
    public class PVCampanhaOfertaProdutoDAO : AbstractDAO<PVCampanhaOfertaProduto>
    {
        /// <summary>
        /// Construtor PVCampanhaOfertaProdutoDAO
        /// </summary>
        /// <param name="TransactionDB"></param>
        public PVCampanhaOfertaProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
            
        }

        /// <summary>
        /// Método GetAsync PVCampanhaOfertaProduto
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public async Task<PVCampanhaOfertaProduto> GetAsync(long ID)
        {
            // Looks up a single record by primary key through the base class; no SQL is built
            // here.
            return await base.GetGenericAsync(ID);
        }

        /// <summary>
        /// PreparaSQLGetListByIDPVCampanhaOferta
        /// </summary>
        /// <param name="oSQL"></param>
        /// <param name="IDPVCampanhaOferta"></param>
        private void PreparaSQLGetListByIDPVCampanhaOferta(ISQLQuery oSQL, long IDPVCampanhaOferta)
        {
            // Both list methods use this builder, so they share the same columns, filter and
            // order, newest DATAHORACADASTRO first. The column list is requested for the alias
            // PCOP, which has to match the alias in FROM.
            oSQL.SQL = @"SELECT 
                             " + GetStringPersistableAttributes("PCOP") + @"
                            FROM PVCAMPANHAOFERTAPRODUTO PCOP
                            WHERE PCOP.IDPVCAMPANHAOFERTA = @IDPVCAMPANHAOFERTA
                            ORDER BY PCOP.DATAHORACADASTRO DESC";

            // The key is the name used as @IDPVCAMPANHAOFERTA in the SQL text, without the @
            // prefix.
            oSQL.ParamByName["IDPVCAMPANHAOFERTA"] = IDPVCampanhaOferta;
        }

        /// <summary>
        /// Método GetListByIDPVCampanhaOfertaAsync PVCampanhaOfertaProduto
        /// </summary>
        /// <param name="IDPVCampanhaOferta"></param>
        /// <returns></returns>
        public async Task<List<PVCampanhaOfertaProduto>> GetListByIDPVCampanhaOfertaAsync(long IDPVCampanhaOferta)
        {
            // The await sits inside the using block, so the query object is disposed only after
            // OpenAsync has finished reading rows.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);

                return await oSQL.OpenAsync<PVCampanhaOfertaProduto>(false);
            }
        }

        /// <summary>
        /// Método GetListByIDPVCampanhaOferta PVCampanhaOfertaProduto
        /// </summary>
        /// <param name="IDPVCampanhaOferta"></param>
        /// <returns></returns>
        public List<PVCampanhaOfertaProduto> GetListByIDPVCampanhaOferta(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);

                // Blocking version of GetListByIDPVCampanhaOfertaAsync, with identical SQL.
                return oSQL.Open<PVCampanhaOfertaProduto>();
            }
        }

        /// <summary>
        /// Método GetListComSafraEFilialByIDPVCampanhaOfertaAsync PVCampanhaOfertaProduto
        /// </summary>
        /// <param name="IDPVCampanhaOferta"></param>
        /// <returns></returns>
        public async Task<List<PVCampanhaOfertaProduto>> GetListComSafraEFilialByIDPVCampanhaOfertaAsync(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The safra join compares CS with the parameter, not with PCOP, so each product
                // pairs with every safra row of the campaign. With 3 products and 2 safras this
                // gives 6 rows, each carrying an IDSAFRA. With no safras, each product comes back
                // once with IDSAFRA null.
                oSQL.SQL = @"SELECT CS.IDSAFRA,
                             " + GetStringPersistableAttributes("PCOP") + @"
                            FROM PVCAMPANHAOFERTAPRODUTO PCOP
                            LEFT JOIN PVCAMPANHAOFERTASAFRA CS ON CS.IDPVCAMPANHAOFERTA = @IDPVCAMPANHAOFERTA
                            WHERE PCOP.IDPVCAMPANHAOFERTA = @IDPVCAMPANHAOFERTA
                            ORDER BY PCOP.DATAHORACADASTRO DESC";

                // One parameter feeds both the join condition and the WHERE clause.
                oSQL.ParamByName["IDPVCAMPANHAOFERTA"] = IDPVCampanhaOferta;

                return await oSQL.OpenAsync<PVCampanhaOfertaProduto>(false);
            }
        }

        /// <summary>
        /// Método GetVigenteByIDProdutoAsync PVCampanhaOfertaProduto
        /// </summary>
        /// <param name="IDProduto"></param>
        /// <returns></returns>
        public async Task<List<PVCampanhaOfertaProduto>> GetVigenteByIDProdutoAsync(long IDProduto, long IDfilial, long IDTipoParceiro, long? IDSafra, long IDGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var ANDIDSafra = "";
                // When a safra is given, a campaign passes if it has no safra row, or if it has a
                // safra row equal to @IDSAFRA whose window, read from the outer S dates, contains
                // the current time.
                if (IDSafra.HasValue)
                {
                    ANDIDSafra = @" AND (S.IDSAFRA IS NULL OR (S.IDSAFRA = (SELECT DISTINCT IDSAFRA FROM PVCAMPANHAOFERTASAFRA WHERE IDSAFRA = @IDSAFRA
				               AND CURRENT_TIMESTAMP BETWEEN DATETIME(S.DATAINICIOVIGENCIA) AND COALESCE(DATETIME(S.DATAFIMVIGENCIA), CURRENT_TIMESTAMP)  
                                )))";

                    // Bound only in this branch, because @IDSAFRA appears only in this fragment.
                    oSQL.ParamByName["IDSAFRA"] = IDSafra;
                }
                else
                {
                    // With no safra given, only rows where the join found no safra (or IDSAFRA is
                    // null) pass, so campaigns tied to a safra drop out.
                    ANDIDSafra = " AND S.IDSAFRA IS NULL";
                }

                var ANDIDTipoParceiro = "";
                // Both 0 and -1 mean "no partner-type filter". The fragment stays empty and
                // campaigns of every partner type pass.
                if (IDTipoParceiro == 0 || IDTipoParceiro == -1)
                {
                    ANDIDTipoParceiro = "";
                }
                else
                {
                    // Otherwise a campaign passes if it has no partner-type row, or a row matching
                    // @IDTIPOPARCEIRO whose window, read from TP's dates, contains the current
                    // time.
                    ANDIDTipoParceiro = @" AND (TP.IDTIPOPARCEIRO IS NULL OR (TP.IDTIPOPARCEIRO = (SELECT DISTINCT IDTIPOPARCEIRO FROM PVCAMPANHAOFERTATIPOPARCEIRO WHERE IDTIPOPARCEIRO = @IDTIPOPARCEIRO
				                        AND CURRENT_TIMESTAMP BETWEEN DATETIME(TP.DATAINICIOVIGENCIA) AND COALESCE(DATETIME(TP.DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                        )))";
                }

                // DISTINCT removes the copies made by the three LEFT JOINs. For example, 2 filiais
                // and 3 safras give 6 rows per product before it. The product row and the campaign
                // must both be in their window, and a null end date is open-ended because COALESCE
                // replaces it with the current time. The filial test follows the same
                // no-row-or-match pattern, and the optional fragments are appended last.
                oSQL.SQL = @"SELECT DISTINCT
                                " + GetStringPersistableAttributes("P") + @"
                               FROM PVCAMPANHAOFERTA PCO
                               INNER JOIN PVCAMPANHAOFERTAPRODUTO P ON P.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA 
                               LEFT JOIN PVCAMPANHAOFERTAFILIAL F ON F.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               LEFT JOIN PVCAMPANHAOFERTATIPOPARCEIRO TP ON TP.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               LEFT JOIN PVCAMPANHAOFERTASAFRA S ON S.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               WHERE P.IDPRODUTO =  @IDPRODUTO
                               AND CURRENT_TIMESTAMP BETWEEN DATETIME(P.DATAINICIOVIGENCIA) AND COALESCE(DATETIME(P.DATAFIMVIGENCIA), CURRENT_TIMESTAMP)       
                               AND CURRENT_TIMESTAMP BETWEEN DATETIME(PCO.DATAINICIOVIGENCIA) AND COALESCE(DATETIME(PCO.DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
                               AND PCO.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                               AND (F.IDFILIAL IS NULL 
          					               OR (F.IDFILIAL = (SELECT DISTINCT IDFILIAL
          						            FROM PVCAMPANHAOFERTAFILIAL 
          						            WHERE IDFILIAL = @IDFILIAL            
                                    AND CURRENT_TIMESTAMP BETWEEN DATETIME(F.DATAINICIOVIGENCIA) AND COALESCE(DATETIME(F.DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                )))

                               " + ANDIDTipoParceiro + @"

                               " + ANDIDSafra;

                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["IDFILIAL"] = IDfilial;
                // Bound even when the partner-type fragment was left empty.
                oSQL.ParamByName["IDTIPOPARCEIRO"] = IDTipoParceiro;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
                return await oSQL.OpenAsync<PVCampanhaOfertaProduto>(false);
            }
        }

        /// <summary>
        /// Método Salvar
        /// </summary>
        /// <param name="PVCampanhaOfertaProduto"></param>
        public void Salvar(PVCampanhaOfertaProduto PVCampanhaOfertaProduto)
        {            
            // Only records the base class reports as missing receive the creation date and user.
            // Existing records keep the values already on the object.
            if (!base.GetGenericExists(PVCampanhaOfertaProduto))
            {
                PVCampanhaOfertaProduto.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVCampanhaOfertaProduto.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            // The stamps are set before this call so that they are saved with the record.
            base.SaveChanges(PVCampanhaOfertaProduto);
        }
        
        /// <summary>
        /// Método Excluir
        /// </summary>
        /// <param name="IDPVCampanhaOfertaProduto"></param>
        public void Excluir(long IDPVCampanhaOfertaProduto)
        {
            // Deletes by primary key through the base class.
            base.Remove(IDPVCampanhaOfertaProduto);
        }
    }
}
