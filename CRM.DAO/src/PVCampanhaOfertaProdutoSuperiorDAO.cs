/*
 * Reads and writes the PVCAMPANHAOFERTAPRODUTOSUPERIOR rows of a campaign through AbstractDAO,
 * mapping them to PVCampanhaOfertaProdutoSuperior. Each method opens a fresh ISQLQuery on the
 * DAO's TransactionDB and disposes it with using. The sync and async list methods share one SQL
 * builder. The currently-valid lookup by product combines fixed filters with a safra fragment
 * chosen by its nullable argument. Salvar adds creation stamps only for records not yet stored.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// PVCampanhaOfertaProdutoSuperiorDAO
    /// </summary>
    public class PVCampanhaOfertaProdutoSuperiorDAO : AbstractDAO<PVCampanhaOfertaProdutoSuperior>
    {
        /// <summary>
        /// Construtor PVCampanhaOfertaProdutoSuperiorDAO
        /// </summary>
        /// <param name="TransactionDB"></param>
        public PVCampanhaOfertaProdutoSuperiorDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
            
        }

        /// <summary>
        /// Método GetAsync PVCampanhaOfertaProdutoSuperior
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public async Task<PVCampanhaOfertaProdutoSuperior> GetAsync(long ID)
        {
            // Fetches one record by primary key via the base class.
            return await base.GetGenericAsync(ID);

        }

        /// <summary>
        /// PreparaSQLGetListByIDPVCampanhaOferta
        /// </summary>
        /// <param name="oSQL"></param>
        /// <param name="IDPVCampanhaOferta"></param>
        private void PreparaSQLGetListByIDPVCampanhaOferta(ISQLQuery oSQL, long IDPVCampanhaOferta)
        {
            // One builder for both list variants, so both return the same columns for alias PCOPV,
            // filtered by campaign and ordered newest DATAHORACADASTRO first.
            oSQL.SQL = @"SELECT 
                         " + GetStringPersistableAttributes("PCOPV") + @"
                        FROM PVCAMPANHAOFERTAPRODUTOSUPERIOR PCOPV
                        WHERE PCOPV.IDPVCAMPANHAOFERTA = @IDPVCAMPANHAOFERTA
                        ORDER BY PCOPV.DATAHORACADASTRO DESC";

            // Named without @, matching @IDPVCAMPANHAOFERTA in the text.
            oSQL.ParamByName["IDPVCAMPANHAOFERTA"] = IDPVCampanhaOferta;
        }

        /// <summary>
        /// Método GetListByIDPVCampanhaOfertaAsync PVCampanhaOfertaProdutoSuperior
        /// </summary>
        /// <param name="IDPVCampanhaOferta"></param>
        /// <returns></returns>
        public async Task<List<PVCampanhaOfertaProdutoSuperior>> GetListByIDPVCampanhaOfertaAsync(long IDPVCampanhaOferta)
        {
            // The awaited open runs inside using, so the query is disposed only after the rows are
            // read.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);

                return await oSQL.OpenAsync<PVCampanhaOfertaProdutoSuperior>(false);
            }
        }

        /// <summary>
        /// Método GetListByIDPVCampanhaOferta PVCampanhaOfertaProdutoSuperior
        /// </summary>
        /// <param name="IDPVCampanhaOferta"></param>
        /// <returns></returns>
        public List<PVCampanhaOfertaProdutoSuperior> GetListByIDPVCampanhaOferta(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);

                // Synchronous twin of GetListByIDPVCampanhaOfertaAsync.
                return oSQL.Open<PVCampanhaOfertaProdutoSuperior>();
            }
        }

        /// <summary>
        /// Método GetVigenteByIDProdutoAsync PVCampanhaOfertaProdutoSuperior
        /// </summary>
        /// <param name="IDProduto"></param>
        /// <returns></returns>
        public async Task<List<PVCampanhaOfertaProdutoSuperior>> GetVigenteByIDProdutoAsync(long IDProduto, long IDfilial, long IDTipoParceiro, long? IDSafra, long IDGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var ANDIDSafra = "";
                // With a safra, a campaign passes if it has no safra row or a row equal to
                // @IDSAFRA. The unqualified window columns in the subquery are those of
                // PVCAMPANHAOFERTASAFRA's own rows.
                if (IDSafra.HasValue)
                {
                    ANDIDSafra = @" AND (S.IDSAFRA IS NULL OR (S.IDSAFRA = (SELECT DISTINCT IDSAFRA FROM PVCAMPANHAOFERTASAFRA WHERE IDSAFRA = @IDSAFRA
				                    AND CURRENT_TIMESTAMP BETWEEN DATETIME(DATAINICIOVIGENCIA) AND COALESCE(DATETIME(DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                    )))";

                    // Only this branch uses @IDSAFRA, so it is bound only here.
                    oSQL.ParamByName["IDSAFRA"] = IDSafra;
                }
                else
                {
                    // Without a safra, only campaigns with no safra row (or a null IDSAFRA)
                    // qualify.
                    ANDIDSafra = " AND S.IDSAFRA IS NULL";
                }

                // DISTINCT removes the repeats that the three LEFT JOINs produce per product row.
                // The product row and the campaign must contain the current time in their windows,
                // and a null end date is treated as open. The filial and partner-type tests are
                // always applied, each passing when no row joins or when a currently valid row of
                // that table matches the argument.
                oSQL.SQL = @"SELECT DISTINCT
                                " + GetStringPersistableAttributes("P") + @"
                               FROM PVCAMPANHAOFERTA PCO
                               INNER JOIN PVCAMPANHAOFERTAPRODUTOSUPERIOR P ON P.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA 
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
                // The campaign group is always required, so campaigns of other groups never
                // appear.
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
                return await oSQL.OpenAsync<PVCampanhaOfertaProdutoSuperior>(false);
            }
        }

        /// <summary>
        /// Método Salvar
        /// </summary>
        /// <param name="PVCampanhaOfertaProdutoSuperior"></param>
        public void Salvar(PVCampanhaOfertaProdutoSuperior PVCampanhaOfertaProdutoSuperior)
        {            
            // New records, as judged by the base class, get the creation date and user from
            // Contexto.Instance. Existing ones are saved unchanged in that respect.
            if (!base.GetGenericExists(PVCampanhaOfertaProdutoSuperior))
            {
                PVCampanhaOfertaProdutoSuperior.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVCampanhaOfertaProdutoSuperior.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            // Called after stamping so that the stamps are written.
            base.SaveChanges(PVCampanhaOfertaProdutoSuperior);
        }
        
        /// <summary>
        /// Método Excluir
        /// </summary>
        /// <param name="IDPVCampanhaOfertaProdutoSuperior"></param>
        public void Excluir(long IDPVCampanhaOfertaProdutoSuperior)
        {
            // Deletes by primary key through the base class.
            base.Remove(IDPVCampanhaOfertaProdutoSuperior);
        }
    }
}
