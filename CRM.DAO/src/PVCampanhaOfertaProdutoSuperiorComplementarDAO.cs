/*
 * Reads and writes the PVCAMPANHAOFERTAPRODUTOSUPERIORCOMPLEMENTAR rows of a campaign through
 * AbstractDAO. Every query creates its own ISQLQuery on the DAO's TransactionDB, fills in SQL and
 * parameters, and maps the rows to PVCampanhaOfertaProdutoSuperiorComplementar. The two list
 * methods share one SQL builder. GetVigenteByIDProdutoAsync filters by product, campaign group,
 * validity windows, filial and partner type, and adds a safra clause chosen by whether a safra is
 * passed. Salvar stamps creation data on new records only.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// PVCampanhaOfertaProdutoSuperiorComplementarDAO
    /// </summary>
    public class PVCampanhaOfertaProdutoSuperiorComplementarDAO : AbstractDAO<PVCampanhaOfertaProdutoSuperiorComplementar>
    {
        /// <summary>
        /// Construtor PVCampanhaOfertaProdutoSuperiorComplementarDAO
        /// </summary>
        /// <param name="TransactionDB"></param>
        public PVCampanhaOfertaProdutoSuperiorComplementarDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
            
        }

        /// <summary>
        /// Método GetAsync PVCampanhaOfertaProdutoSuperiorComplementar
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public async Task<PVCampanhaOfertaProdutoSuperiorComplementar> GetAsync(long ID)
        {
            // Single-record lookup by primary key, delegated to the base class.
            return await base.GetGenericAsync(ID);

        }

        /// <summary>
        /// PreparaSQLGetListByIDPVCampanhaOferta
        /// </summary>
        /// <param name="oSQL"></param>
        /// <param name="IDPVCampanhaOferta"></param>
        private void PreparaSQLGetListByIDPVCampanhaOferta(ISQLQuery oSQL, long IDPVCampanhaOferta)
        {
            // Used by both the sync and async list methods, so their SQL cannot drift apart. Rows
            // come back newest DATAHORACADASTRO first, with columns generated for the alias PCOPV.
            oSQL.SQL = @"SELECT 
                         " + GetStringPersistableAttributes("PCOPV") + @"
                        FROM PVCAMPANHAOFERTAPRODUTOSUPERIORCOMPLEMENTAR PCOPV
                        WHERE PCOPV.IDPVCAMPANHAOFERTA = @IDPVCAMPANHAOFERTA
                        ORDER BY PCOPV.DATAHORACADASTRO DESC";

            // The key is the parameter name without its @ prefix.
            oSQL.ParamByName["IDPVCAMPANHAOFERTA"] = IDPVCampanhaOferta;
        }

        /// <summary>
        /// Método GetListByIDPVCampanhaOfertaAsync PVCampanhaOfertaProdutoSuperiorComplementar
        /// </summary>
        /// <param name="IDPVCampanhaOferta"></param>
        /// <returns></returns>
        public async Task<List<PVCampanhaOfertaProdutoSuperiorComplementar>> GetListByIDPVCampanhaOfertaAsync(long IDPVCampanhaOferta)
        {
            // Disposal through using happens after the awaited read completes, because the await
            // sits inside the block.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);

                return await oSQL.OpenAsync<PVCampanhaOfertaProdutoSuperiorComplementar>(false);
            }
        }

        /// <summary>
        /// Método GetListByIDPVCampanhaOferta PVCampanhaOfertaProdutoSuperiorComplementar
        /// </summary>
        /// <param name="IDPVCampanhaOferta"></param>
        /// <returns></returns>
        public List<PVCampanhaOfertaProdutoSuperiorComplementar> GetListByIDPVCampanhaOferta(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);

                // Blocking counterpart of the async list method, with the same query.
                return oSQL.Open<PVCampanhaOfertaProdutoSuperiorComplementar>();
            }
        }

        /// <summary>
        /// Método GetVigenteByIDProdutoAsync PVCampanhaOfertaProdutoSuperiorComplementar
        /// </summary>
        /// <param name="IDProduto"></param>
        /// <returns></returns>
        public async Task<List<PVCampanhaOfertaProdutoSuperiorComplementar>> GetVigenteByIDProdutoAsync(long IDProduto, long IDfilial, long IDTipoParceiro, long? IDSafra, long IDGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var ANDIDSafra = "";
                // A given safra admits campaigns with no safra row, or with a safra row equal to
                // @IDSAFRA. Here the window columns in the subquery are unqualified, so they refer
                // to the subquery's own PVCAMPANHAOFERTASAFRA rows.
                if (IDSafra.HasValue)
                {
                    ANDIDSafra = @" AND (S.IDSAFRA IS NULL OR (S.IDSAFRA = (SELECT DISTINCT IDSAFRA FROM PVCAMPANHAOFERTASAFRA WHERE IDSAFRA = @IDSAFRA
				                    AND CURRENT_TIMESTAMP BETWEEN DATETIME(DATAINICIOVIGENCIA) AND COALESCE(DATETIME(DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                    )))";

                    // Bound only here, because only this fragment references @IDSAFRA.
                    oSQL.ParamByName["IDSAFRA"] = IDSafra;
                }
                else
                {
                    // With no safra, only rows where the join found no safra remain.
                    ANDIDSafra = " AND S.IDSAFRA IS NULL";
                }

                // DISTINCT folds the duplicates that the filial, partner-type and safra joins
                // create for one product row. Both the product row and the campaign must be
                // currently valid, with a null end date treated as open. Unlike the filial and
                // safra fragments in the product DAO, the partner-type test here is always
                // applied, and both subqueries check the window of their own table rows rather
                // than F or TP. So passing IDTipoParceiro 0 lets through only campaigns without a
                // partner-type row, unless some valid row has IDTIPOPARCEIRO 0.
                oSQL.SQL = @"SELECT DISTINCT
                                " + GetStringPersistableAttributes("P") + @"
                               FROM PVCAMPANHAOFERTA PCO
                               INNER JOIN PVCAMPANHAOFERTAPRODUTOSUPERIORCOMPLEMENTAR P ON P.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA 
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
                                    AND CURRENT_TIMESTAMP BETWEEN DATETIME(DATAINICIOVIGENCIA) AND COALESCE(DATETIME(DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                )))

                               AND (TP.IDTIPOPARCEIRO IS NULL OR (TP.IDTIPOPARCEIRO = (SELECT DISTINCT IDTIPOPARCEIRO FROM PVCAMPANHAOFERTATIPOPARCEIRO WHERE IDTIPOPARCEIRO = @IDTIPOPARCEIRO
				                AND CURRENT_TIMESTAMP BETWEEN DATETIME(DATAINICIOVIGENCIA) AND COALESCE(DATETIME(DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                )))


                               " + ANDIDSafra;

                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["IDFILIAL"] = IDfilial;
                oSQL.ParamByName["IDTIPOPARCEIRO"] = IDTipoParceiro;
                // All four fixed parameters are bound after the SQL text is set. IDSAFRA was
                // already bound in its branch.
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
                return await oSQL.OpenAsync<PVCampanhaOfertaProdutoSuperiorComplementar>(false);
            }
        }

        /// <summary>
        /// Método Salvar
        /// </summary>
        /// <param name="PVCampanhaOfertaProdutoSuperiorComplementar"></param>
        public void Salvar(PVCampanhaOfertaProdutoSuperiorComplementar PVCampanhaOfertaProdutoSuperiorComplementar)
        {            
            // Creation date and user are filled in only when the base class finds no existing
            // record. Updates keep their stamps.
            if (!base.GetGenericExists(PVCampanhaOfertaProdutoSuperiorComplementar))
            {
                PVCampanhaOfertaProdutoSuperiorComplementar.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVCampanhaOfertaProdutoSuperiorComplementar.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            // Runs after the stamps are set, so an insert carries them.
            base.SaveChanges(PVCampanhaOfertaProdutoSuperiorComplementar);
        }
        
        /// <summary>
        /// Método Excluir
        /// </summary>
        /// <param name="IDPVCampanhaOfertaProdutoSuperiorComplementar"></param>
        public void Excluir(long IDPVCampanhaOfertaProdutoSuperiorComplementar)
        {
            // Removal by primary key is left to the base class.
            base.Remove(IDPVCampanhaOfertaProdutoSuperiorComplementar);
        }
    }
}
