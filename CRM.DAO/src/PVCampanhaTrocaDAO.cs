/*
 * Persists PVCampanhaTroca rows and lists them for the business group held in Contexto.Instance.
 * Besides the generic get, save and remove, it offers a full listing that adds the currency
 * description, the user name and an in-force flag. It also offers two in-force listings: campaigns
 * with no filial rows at all, and campaigns tied to a given filial whose filial link is itself in
 * force. Each in-force listing has a sync and an async entry point that share one private SQL
 * builder, and both builders can append the same optional produto agricola filter. A record is in
 * force when now falls between its start and its end, and a null end counts as open-ended.
 */
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVCampanhaTrocaDAO : AbstractDAO<PVCampanhaTroca>
    {
        public PVCampanhaTrocaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public PVCampanhaTroca Get(long ID)
        {
            return base.GetGeneric(ID);
        }

        public async Task<PVCampanhaTroca> GetAsync(long ID)
        {
            return await base.GetGenericAsync(ID);
        }

        public void Salvar(PVCampanhaTroca PVCampanhaTroca)
        {
            // Only new entities get the registration date, group and user from Contexto.Instance.
            // The group stamped here is the one the listing queries below filter on.
            if (!base.GetGenericExists(PVCampanhaTroca))
            {
                PVCampanhaTroca.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVCampanhaTroca.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
                PVCampanhaTroca.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            base.SaveChanges(PVCampanhaTroca);
        }

        public void Excluir(long IDPVCampanhaTroca)
        {
            base.Remove(IDPVCampanhaTroca);
        }

        public List<PVCampanhaTroca> GetListaPVCampanhaTroca()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The LEFT JOIN keeps campaigns whose registering user has no USUARIO row, with a
                // null NOMEUSUARIO. The inner JOIN to PVMOEDA drops any campaign without a
                // matching currency row. VIGENTE is computed per row: with a start of yesterday
                // and a null end, COALESCE turns the end into now, so now BETWEEN yesterday AND
                // now is true. A start in the future makes it false.
                oSQL.SQL = @"SELECT
                                PM.DESCRICAO AS DESCRICAOMOEDA,
                                U.NOME AS NOMEUSUARIO,
                                " + base.GetStringPersistableAttributes("PCT") + @",
                                CURRENT_TIMESTAMP BETWEEN DATETIME(PCT.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(PCT.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP) AS VIGENTE
                               FROM PVCAMPANHATROCA PCT	
                          LEFT JOIN USUARIO U ON U.IDUSUARIO = PCT.IDUSUARIOCADASTRO
                               JOIN PVMOEDA PM ON PM.IDPVMOEDA = PCT.IDPVMOEDA
                            WHERE PCT.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<PVCampanhaTroca>();
            }
        }

        public List<PVCampanhaTroca> GetListVigentesSemFilialByGEContexto(bool ComProdutoAgricolaVigente = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                this.PreparaSQLGetListVigentesSemFilialByGEContexto(oSQL, ComProdutoAgricolaVigente);
                return oSQL.Open<PVCampanhaTroca>();
            }
        }

        public async Task<List<PVCampanhaTroca>> GetListVigentesSemFilialByGEContextoAsync(bool ComProdutoAgricolaVigente = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                this.PreparaSQLGetListVigentesSemFilialByGEContexto(oSQL, ComProdutoAgricolaVigente);

                return await oSQL.OpenAsync<PVCampanhaTroca>(false);
            }
        }

        private void PreparaSQLGetListVigentesSemFilialByGEContexto(ISQLQuery oSQL, bool ComProdutoAgricolaVigente)
        {
            // Stays empty unless the flag is set, so by default the query runs without the produto
            // agricola condition.
            string queryProdutoAgricolaVigente = string.Empty;
            if(ComProdutoAgricolaVigente == true)
            {
                // Requires at least one produto agricola of the campaign to have a value row in
                // force now. The fragment starts with AND and refers to alias CAM, so it only
                // works when appended after the outer WHERE. The same text is repeated in the
                // filial builder and must be changed in both places.
                queryProdutoAgricolaVigente = @" AND EXISTS (SELECT 1 FROM PVCAMPANHATROCAPRODUTOAGRICOLA PA
			                                            JOIN PVCAMPANHATROCAPRODUTOAGRICOLAVALOR PAV
					                                            ON PAV.IDPVCAMPANHATROCAPRODUTOAGRICOLA = PA.IDPVCAMPANHATROCAPRODUTOAGRICOLA
			                                            WHERE PA.IDPVCAMPANHATROCA = CAM.IDPVCAMPANHATROCA
			                                            AND CURRENT_TIMESTAMP 
					                                            BETWEEN DATETIME(PAV.DATAHORAINICIOVIGENCIA) 
					                                            AND COALESCE(DATETIME(PAV.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))";
            }

            // NOT EXISTS keeps only campaigns that have no PVCAMPANHATROCAFILIAL row of any kind,
            // whatever that row's own dates. A campaign whose filial links have all expired is
            // therefore excluded here, and it is also excluded from the filial listing.
            oSQL.SQL = @"  SELECT 
	                            " + base.GetStringPersistableAttributes("CAM") + @"
                            FROM
	                            PVCAMPANHATROCA CAM
                            WHERE
	                            CURRENT_TIMESTAMP 
		                            BETWEEN DATETIME(CAM.DATAHORAINICIOVIGENCIA) 
		                            AND COALESCE(DATETIME(CAM.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                AND CAM.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
	                            AND NOT EXISTS (SELECT 1 FROM PVCAMPANHATROCAFILIAL CAMFI
		                            WHERE CAMFI.IDPVCAMPANHATROCA = CAM.IDPVCAMPANHATROCA)
                                " + queryProdutoAgricolaVigente;
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
        }

        public List<PVCampanhaTroca> GetListVigentesByGEContextoFilial(long IDFilial, bool ComProdutoAgricolaVigente = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                this.PreparaSQLGetListVigentesByGEContextoFilial(IDFilial, oSQL, ComProdutoAgricolaVigente);
                return oSQL.Open<PVCampanhaTroca>();
            }
        }

        public async Task<List<PVCampanhaTroca>> GetListVigentesByGEContextoFilialAsync(long IDFilial, bool ComProdutoAgricolaVigente = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                this.PreparaSQLGetListVigentesByGEContextoFilial(IDFilial, oSQL, ComProdutoAgricolaVigente);

                return await oSQL.OpenAsync<PVCampanhaTroca>(false);
            }
        }

        private void PreparaSQLGetListVigentesByGEContextoFilial(long IDFilial, ISQLQuery oSQL, bool ComProdutoAgricolaVigente)
        {
            string queryProdutoAgricolaVigente = string.Empty;
            if (ComProdutoAgricolaVigente == true)
            {
                queryProdutoAgricolaVigente = @" AND EXISTS (SELECT 1 FROM PVCAMPANHATROCAPRODUTOAGRICOLA PA
			                                            JOIN PVCAMPANHATROCAPRODUTOAGRICOLAVALOR PAV
					                                            ON PAV.IDPVCAMPANHATROCAPRODUTOAGRICOLA = PA.IDPVCAMPANHATROCAPRODUTOAGRICOLA
			                                            WHERE PA.IDPVCAMPANHATROCA = CAM.IDPVCAMPANHATROCA
			                                            AND CURRENT_TIMESTAMP 
					                                            BETWEEN DATETIME(PAV.DATAHORAINICIOVIGENCIA) 
					                                            AND COALESCE(DATETIME(PAV.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))";
            }
            // The EXISTS subquery needs a link for this IDFilial whose own start and end bracket
            // now. This is in addition to the campaign itself being in force and belonging to the
            // context's group.
            oSQL.SQL = @"  SELECT 
	                            " + base.GetStringPersistableAttributes("CAM") + @"
                            FROM
	                            PVCAMPANHATROCA CAM
                            WHERE
	                            CURRENT_TIMESTAMP BETWEEN 
		                            DATETIME(CAM.DATAHORAINICIOVIGENCIA) 
		                            AND COALESCE(DATETIME(CAM.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                AND CAM.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
	                            AND EXISTS (SELECT 1 FROM PVCAMPANHATROCAFILIAL CAMFI
		                            WHERE CAMFI.IDPVCAMPANHATROCA = CAM.IDPVCAMPANHATROCA
		                            AND CAMFI.IDFILIAL = @IDFILIAL
		                            AND CURRENT_TIMESTAMP BETWEEN 
			                            DATETIME(CAMFI.DATAHORAINICIOVIGENCIA) 
			                            AND COALESCE(DATETIME(CAMFI.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))
                                " + queryProdutoAgricolaVigente;
            // Both parameters are bound after the SQL text is set. IDFILIAL comes from the caller,
            // while the group comes from the context.
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
            oSQL.ParamByName["IDFILIAL"] = IDFilial;
        }
    }
}
