/*
 * Reads and writes the safra rows of a campaign through AbstractDAO, mapping them to
 * PVCampanhaOfertaSafra. Each method opens its own ISQLQuery on the DAO's TransactionDB inside
 * using. The plain list methods share one SQL builder. The currently-valid variant adds a
 * date-window filter where a null end date counts as open-ended. Salvar stamps creation data only
 * on records not yet stored.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// PVCampanhaOfertaSafraDAO
    /// </summary>
    public class PVCampanhaOfertaSafraDAO : AbstractDAO<PVCampanhaOfertaSafra>
    {
        /// <summary>
        /// Construtor PVCampanhaOfertaSafraDAO
        /// </summary>
        /// <param name="TransactionDB"></param>
        public PVCampanhaOfertaSafraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
            
        }

        /// <summary>
        /// Método GetAsync PVCampanhaOfertaSafra
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public async Task<PVCampanhaOfertaSafra> GetAsync(long ID)
        {
            // Primary-key lookup delegated to the base class.
            return await base.GetGenericAsync(ID);
        }

        /// <summary>
        /// PreparaSQLGetListByIDPVCampanhaOferta
        /// </summary>
        /// <param name="oSQL"></param>
        /// <param name="IDPVCampanhaOferta"></param>
        private void PreparaSQLGetListByIDPVCampanhaOferta(ISQLQuery oSQL, long IDPVCampanhaOferta)
        {
            // Shared by both list methods, so they return the same rows for the campaign, newest
            // DATAHORACADASTRO first.
            oSQL.SQL = @"SELECT 
                         " + GetStringPersistableAttributes("PCOS") + @"
                        FROM PVCAMPANHAOFERTASAFRA PCOS
                        WHERE PCOS.IDPVCAMPANHAOFERTA = @IDPVCAMPANHAOFERTA
                        ORDER BY PCOS.DATAHORACADASTRO DESC";

            oSQL.ParamByName["IDPVCAMPANHAOFERTA"] = IDPVCampanhaOferta;
        }

        /// <summary>
        /// Método GetListByIDPVCampanhaOfertaAsync PVCampanhaOfertaSafra
        /// </summary>
        /// <param name="IDPVCampanhaOferta"></param>
        /// <returns></returns>
        public async Task<List<PVCampanhaOfertaSafra>> GetListByIDPVCampanhaOfertaAsync(long IDPVCampanhaOferta)
        {
            // Disposed after the awaited read, because the await is inside using.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);

                return await oSQL.OpenAsync<PVCampanhaOfertaSafra>(false);
            }
        }

        /// <summary>
        /// Método GetListByIDPVCampanhaOferta PVCampanhaOfertaSafras
        /// </summary>
        /// <param name="IDPVCampanhaOferta"></param>
        /// <returns></returns>
        public List<PVCampanhaOfertaSafra> GetListByIDPVCampanhaOferta(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);

                // Blocking version of the async list, with the same SQL.
                return oSQL.Open<PVCampanhaOfertaSafra>();
            }
        }
        
        /// <summary>
        /// Método GetListVigenteByIDPVCampanhaOfertaAsync PVCampanhaOfertaSafra
        /// </summary>
        /// <param name="IDPVCampanhaOferta"></param>
        /// <returns></returns>
        public async Task<List<PVCampanhaOfertaSafra>> GetListVigenteByIDPVCampanhaOfertaAsync(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Keeps rows whose start is at or before now and whose end is at or after now or
                // null. For example, a row with no end date stays valid from its start onward.
                oSQL.SQL = @"SELECT 
                             " + GetStringPersistableAttributes("PCOS") + @"
                            FROM PVCAMPANHAOFERTASAFRA PCOS
                            WHERE PCOS.IDPVCAMPANHAOFERTA = @IDPVCAMPANHAOFERTA
                            AND DATAINICIOVIGENCIA <= CURRENT_TIMESTAMP
				            AND (  DATAFIMVIGENCIA >= CURRENT_TIMESTAMP
					                OR DATAFIMVIGENCIA IS NULL
				                )
                            ORDER BY PCOS.DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDPVCAMPANHAOFERTA"] = IDPVCampanhaOferta;

                return await oSQL.OpenAsync<PVCampanhaOfertaSafra>(false);
            }
        }

        /// <summary>
        /// Método Salvar
        /// </summary>
        /// <param name="PVCampanhaOfertaSafra"></param>
        public void Salvar(PVCampanhaOfertaSafra PVCampanhaOfertaSafra)
        {
            // Only records the base class does not find yet receive the creation date and user,
            // which keeps the original stamps on updates.
            if (!base.GetGenericExists(PVCampanhaOfertaSafra))
            {
                PVCampanhaOfertaSafra.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVCampanhaOfertaSafra.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            // Runs after stamping so that new records are saved with their stamps.
            base.SaveChanges(PVCampanhaOfertaSafra);
        }
        
        /// <summary>
        /// Método Excluir
        /// </summary>
        /// <param name="IDPVCampanhaOfertaSafra"></param>
        public void Excluir(long IDPVCampanhaOfertaSafra)
        {
            // Deletes the safra row by primary key via the base class.
            base.Remove(IDPVCampanhaOfertaSafra);
        }
    }
}
