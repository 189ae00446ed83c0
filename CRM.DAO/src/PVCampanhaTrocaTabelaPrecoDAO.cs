/*
 * Links a trade campaign to price tables, each link carrying its own validity window, and reads or
 * writes those links on top of AbstractDAO. Salvar sets the creation date and user only for links
 * the base class does not yet hold, then calls SaveChanges. Get, GetAsync and Excluir delegate by
 * ID. The list queries return all links of a campaign, newest first, while the validity queries
 * return only the price table IDs whose window holds the current time. The synchronous and async
 * ID queries share one private method that writes the SQL and its parameter into the ISQLQuery
 * each of them creates.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PVCampanhaTrocaTabelaPrecoDAO : AbstractDAO<PVCampanhaTrocaTabelaPreco>
    {
        /// <summary>
        /// Optional arguments are passed unchanged to AbstractDAO, whose TransactionDB is then used
        /// for every query built here.
        /// </summary>
        public PVCampanhaTrocaTabelaPrecoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public void Salvar(PVCampanhaTrocaTabelaPreco PVCampanhaTrocaTabelaPreco)
        {
            // Audit fields are filled only for a link GetGenericExists does not find, so re-saving
            // keeps the first creation stamp.
            if (!GetGenericExists(PVCampanhaTrocaTabelaPreco))
            {
                PVCampanhaTrocaTabelaPreco.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVCampanhaTrocaTabelaPreco.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            SaveChanges(PVCampanhaTrocaTabelaPreco);
        }

        public PVCampanhaTrocaTabelaPreco Get(long ID)
        {
            return GetGeneric(ID);
        }

        public async Task<PVCampanhaTrocaTabelaPreco> GetAsync(long ID)
        {
            return await GetGenericAsync(ID);
        }

        public List<PVCampanhaTrocaTabelaPreco> GetListByIDPVCampanhaTroca(long IDPVCampanhaTroca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The inner join to PVCAMPANHATROCA means links whose campaign row is missing are
                // not returned; results are ordered newest registration first.
                oSQL.SQL = $@"SELECT 
	                            {GetStringPersistableAttributes("PCTTP")}
                            FROM PVCAMPANHATROCATABELAPRECO PCTTP
                            JOIN PVCAMPANHATROCA PCT ON PCT.IDPVCAMPANHATROCA = PCTTP.IDPVCAMPANHATROCA
                            WHERE PCT.IDPVCAMPANHATROCA = @IDPVCAMPANHATROCA
                            ORDER BY PCTTP.DATAHORACADASTRO DESC";
                oSQL.ParamByName["IDPVCAMPANHATROCA"] = IDPVCampanhaTroca;

                return oSQL.Open<PVCampanhaTrocaTabelaPreco>();
            }
        }

        public async Task<List<PVCampanhaTrocaTabelaPreco>> GetListByIDPVCampanhaTrocaAsync(long IDPVCampanhaTroca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT 
	                            {GetStringPersistableAttributes("PCTTP")}
                            FROM PVCAMPANHATROCATABELAPRECO PCTTP
                            JOIN PVCAMPANHATROCA PCT ON PCT.IDPVCAMPANHATROCA = PCTTP.IDPVCAMPANHATROCA
                            WHERE PCT.IDPVCAMPANHATROCA = @IDPVCAMPANHATROCA
                            ORDER BY PCTTP.DATAHORACADASTRO DESC";
                oSQL.ParamByName["IDPVCAMPANHATROCA"] = IDPVCampanhaTroca;

                return await oSQL.OpenAsync<PVCampanhaTrocaTabelaPreco>();
            }
        }

        /// <summary>
        /// Returns plain IDPVTABELAPRECO values rather than entities, one per currently valid link;
        /// with no DISTINCT, a table linked twice with windows that both hold now appears twice.
        /// </summary>
        public List<long> GetIdsTabelaPrecoVigentesByCampanha(long IDPVCampanhaTroca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetIdsTabelaPrecoVigentesByCampanha(IDPVCampanhaTroca, oSQL);

                return oSQL.Open<long>();
            }
        }

        public async Task<List<long>> GetIdsTabelaPrecoVigentesByCampanhaAsync(long IDPVCampanhaTroca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetIdsTabelaPrecoVigentesByCampanha(IDPVCampanhaTroca, oSQL);

                return await oSQL.OpenAsync<long>();
            }
        }

        /// <summary>
        /// Only fills the SQL and parameter into a query the caller owns and disposes, so the sync
        /// and async paths run identical text. A link is returned when now lies between
        /// DATAHORAINICIOVIGENCIA and DATAHORAFIMVIGENCIA, a null end being taken as now. Example:
        /// start last month with no end is returned; an end of yesterday is not.
        /// </summary>
        private void PreparaSQLGetIdsTabelaPrecoVigentesByCampanha(long IDPVCampanhaTroca, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"   SELECT
	                            IDPVTABELAPRECO
                            FROM
	                            PVCAMPANHATROCATABELAPRECO
                            WHERE
	                            IDPVCAMPANHATROCA = @IDPVCAMPANHATROCA
	                            AND CURRENT_TIMESTAMP BETWEEN 
                                    DATETIME(DATAHORAINICIOVIGENCIA) 
                                    AND COALESCE(DATETIME(DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)";
            oSQL.ParamByName["IDPVCAMPANHATROCA"] = IDPVCampanhaTroca;
        }

        /// <summary>
        /// Removes a single link by its own key through Remove, not all links of a campaign.
        /// </summary>
        public void Excluir(long IDPVCampanhaTrocaTabelaPreco)
        {
            Remove(IDPVCampanhaTrocaTabelaPreco);
        }
    }
}
