/*
 * Reads and writes the product-class entries of offer campaigns through the generic base DAO. The
 * main query finds the entries for a product class that are valid now, filtered by business group
 * and, for branch, partner type and harvest, accepting either a campaign with no row for that
 * dimension or one matching the requested value. Listing by campaign goes through one private SQL
 * builder shared by its synchronous and asynchronous forms. Saving fills the creation date and
 * user only for records not yet stored.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PVCampanhaOfertaClasseDeProdutoDAO : AbstractDAO<PVCampanhaOfertaClasseDeProduto>
    {
        public PVCampanhaOfertaClasseDeProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) {}
        
        /// <summary>
        /// Fetches one entry by primary key via the base class's generic lookup.
        /// </summary>
        public async Task<PVCampanhaOfertaClasseDeProduto> GetAsync(long ID)
        {
            return await GetGenericAsync(ID);
        }

        public async Task<List<PVCampanhaOfertaClasseDeProduto>> GetVigenteByIDClasseProdutoAsync(long IDClasseProduto, long IDfilial, long IDTipoParceiro, long? IDSafra, long IDGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                string AndSafra = "";
                // The harvest filter is appended as text so that @IDSAFRA exists only when a
                // harvest is given. In that case, campaigns with no harvest row pass, as do
                // campaigns whose harvest is the requested one while that harvest has a row valid
                // now.
                if (IDSafra != null)
                {
                    AndSafra = @" AND (S.IDSAFRA IS NULL 
          					                OR (S.IDSAFRA = (SELECT DISTINCT IDSAFRA 
        						                                FROM PVCAMPANHAOFERTASAFRA 
          						                              WHERE IDSAFRA = @IDSAFRA                
                                      AND CURRENT_TIMESTAMP BETWEEN DATETIME(DATAINICIOVIGENCIA) AND COALESCE(DATETIME(DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                     )))";
                    oSQL.ParamByName["IDSAFRA"] = IDSafra;
                }
                else
                {
                    // Without a harvest ID, a campaign linked to any harvest is excluded; only
                    // campaigns with no harvest row remain.
                    AndSafra = " AND S.IDSAFRA IS NULL";
                }
                // The three LEFT JOINs multiply rows per branch, partner type and harvest of the
                // campaign, which is why DISTINCT is used; 1 branch, 2 partner types and 2
                // harvests would give 4 copies of an entry. A validity window with a null end date
                // stays open because COALESCE substitutes the current time. A NULL from a LEFT
                // JOIN means the campaign has no row for that dimension and so admits any value.
                oSQL.SQL = @"SELECT DISTINCT
                                " + GetStringPersistableAttributes("P") + @"
                               FROM PVCAMPANHAOFERTA PCO
                               INNER JOIN PVCAMPANHAOFERTACLASSEDEPRODUTO P ON P.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA 
                               LEFT JOIN PVCAMPANHAOFERTAFILIAL F ON F.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               LEFT JOIN PVCAMPANHAOFERTATIPOPARCEIRO TP ON TP.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               LEFT JOIN PVCAMPANHAOFERTASAFRA S ON S.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               WHERE P.IDCLASSEDEPRODUTO =  @IDCLASSEDEPRODUTO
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

                               " + AndSafra + @"
";
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseProduto;
                oSQL.ParamByName["IDFILIAL"] = IDfilial;
                oSQL.ParamByName["IDTIPOPARCEIRO"] = IDTipoParceiro;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
                return await oSQL.OpenAsync<PVCampanhaOfertaClasseDeProduto>();
            }
        }

        /// <summary>
        /// Fills in the SQL and the campaign parameter used by both list methods, ordering the
        /// newest registrations first.
        /// </summary>
        private void PreparaSQLGetListByIDPVCampanhaOferta(ISQLQuery oSQL, long IDPVCampanhaOferta)
        {
            oSQL.SQL = @"SELECT 
                             " + GetStringPersistableAttributes("PCOCP") + @"
                            FROM PVCAMPANHAOFERTACLASSEDEPRODUTO PCOCP
                            WHERE PCOCP.IDPVCAMPANHAOFERTA = @IDPVCAMPANHAOFERTA
                            ORDER BY PCOCP.DATAHORACADASTRO DESC";
            oSQL.ParamByName["IDPVCAMPANHAOFERTA"] = IDPVCampanhaOferta;
        }

        public async Task<List<PVCampanhaOfertaClasseDeProduto>> GetListByIDPVCampanhaOfertaAsync(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);
                return await oSQL.OpenAsync<PVCampanhaOfertaClasseDeProduto>();
            }
        }

        /// <summary>
        /// Synchronous twin of the asynchronous list method, with the same statement.
        /// </summary>
        public List<PVCampanhaOfertaClasseDeProduto> GetListByIDPVCampanhaOferta(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);
                return oSQL.Open<PVCampanhaOfertaClasseDeProduto>();
            }
        }

        /// <summary>
        /// Creation date and user are taken from the context only when the base class says the
        /// record does not exist yet. For an existing record these fields stay as the entity holds
        /// them, and SaveChanges then persists it either way.
        /// </summary>
        public void Salvar(PVCampanhaOfertaClasseDeProduto PVCampanhaOfertaClasseDeProduto)
        {
            if (!GetGenericExists(PVCampanhaOfertaClasseDeProduto))
            {
                PVCampanhaOfertaClasseDeProduto.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVCampanhaOfertaClasseDeProduto.IDUsuarioCadastro = Contexto.Instance.IDUsuario;

            }
            SaveChanges(PVCampanhaOfertaClasseDeProduto);
        }

        /// <summary>
        /// Hands the ID directly to the base class's Remove.
        /// </summary>
        public void Excluir(long IDPVCampanhaOfertaClasseDeProduto)
        {
            Remove(IDPVCampanhaOfertaClasseDeProduto);
        }
    }
}
