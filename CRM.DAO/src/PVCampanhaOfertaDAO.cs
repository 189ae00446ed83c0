/*
 * Data access for sales campaign offers and for their per-branch and complementary-product child
 * rows, built on AbstractDAO and ISQLQuery. Plain loads, saves and deletes go to the base class's
 * generic helpers. Lookups build SQL text, bind parameters where named ones are used, and map rows
 * with Open or OpenAsync. Most lookups also test validity windows, where a start date at or before
 * now and an end date that is null or not yet passed mean the row is in force. Each query object
 * comes from Contexto.Util bound to the DAO's TransactionDB and is disposed when its method
 * returns.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVCampanhaOfertaDAO : AbstractDAO<PVCampanhaOferta>
    {

        /// <summary>
        /// Both arguments are optional and go to AbstractDAO unchanged.
        /// </summary>
        public PVCampanhaOfertaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        #region "Select/Load"

        public async Task<PVCampanhaOferta> GetAsync(long ID)
        {
            return await GetGenericAsync(ID);
        }

        public PVCampanhaOferta Get(long ID)
        {
            return GetGeneric(ID);
        }

        /// <summary>
        /// Synchronous twin of GetListaPVCampanhaOfertaAsync; both share
        /// PrepareSQLGetListaPVCampanhaOferta, so changes to the query belong there.
        /// </summary>
        public List<PVCampanhaOferta> GetListaPVCampanhaOferta(long IDGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetListaPVCampanhaOferta(oSQL, IDGrupoEmpresarial);
                
                return oSQL.Open<PVCampanhaOferta>();
            };
        }

        public async Task<List<PVCampanhaOferta>> GetListaPVCampanhaOfertaAsync(long IDGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetListaPVCampanhaOferta(oSQL, IDGrupoEmpresarial);

                return await oSQL.OpenAsync<PVCampanhaOferta>();
            };
        }

        /// <summary>
        /// Returns every campaign of the business group, in force or not, plus a computed VIGENTE
        /// column. COALESCE turns a null end date into now, so an open-ended campaign is in force
        /// once its start has passed. For example, a start date yesterday with a null end date
        /// gives true, while a start date tomorrow gives false whatever the end date is.
        /// </summary>
        private void PrepareSQLGetListaPVCampanhaOferta(ISQLQuery oSQL, long IDGrupoEmpresarial)
        {
            oSQL.SQL = $@"SELECT
                                { GetStringPersistableAttributes("PCO") },
                                CURRENT_TIMESTAMP BETWEEN DATETIME(PCO.DATAINICIOVIGENCIA) AND COALESCE(PCO.DATAFIMVIGENCIA, CURRENT_TIMESTAMP) AS VIGENTE
                               FROM PVCAMPANHAOFERTA PCO
                               WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
        }

        /// <summary>
        /// Lists campaigns in force in the group that have no branch, partner type or harvest link
        /// row at all, because each LEFT JOIN column must come back null. The campaign passed in is
        /// left out. Only ID, type and description are selected.
        /// </summary>
        public async Task<List<PVCampanhaOferta>> GetCampanhaOfertaCadastradaSemFilialTipoParceiroESafraAsync(long IDPVCampanhaOferta, long IDGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT
                                PCO.IDPVCAMPANHAOFERTA,
                                PCO.TIPOCAMPANHAOFERTA,
                                PCO.DESCRICAO
                               FROM PVCAMPANHAOFERTA PCO
                               LEFT JOIN PVCAMPANHAOFERTAFILIAL F ON F.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA 
                               LEFT JOIN PVCAMPANHAOFERTATIPOPARCEIRO P ON P.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               LEFT JOIN PVCAMPANHAOFERTASAFRA S ON S.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               WHERE PCO.DATAINICIOVIGENCIA <= CURRENT_TIMESTAMP
                               AND (PCO.DATAFIMVIGENCIA IS NULL OR PCO.DATAFIMVIGENCIA >= CURRENT_TIMESTAMP)
                               AND  F.IDFILIAL IS NULL                          
                               AND  S.IDSAFRA IS NULL
                               AND  P.IDTIPOPARCEIRO IS NULL
                               AND  PCO.IDPVCAMPANHAOFERTA <> @IDPVCAMPANHAOFERTA
                               AND  PCO.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

                oSQL.ParamByName["IDPVCAMPANHAOFERTA"] = IDPVCampanhaOferta;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;

                return await oSQL.OpenAsync<PVCampanhaOferta>();
            };
        }

        /// <summary>
        /// Turns a comma-separated ID list into a canonical one by parsing every item as a long, so
        /// only numbers reach the IN list it is spliced into. For example, " 4, 7 ,9" becomes
        /// "4,7,9". An empty item, as in "4,,9", or any non-numeric item makes long.Parse throw,
        /// and a null argument throws as well.
        /// </summary>
        private static string ValidaListaIDs(string IDs)
        {
            return string.Join(",", IDs.Split(',').Select(s => long.Parse(s.Trim())));
        }

        /// <summary>
        /// Each of the three list parameters is either left as it is, when it is null or empty, or
        /// replaced by a filter clause. The filter requires one of the listed IDs on a link row
        /// that is itself in force. Campaign-level validity, the group and the exclusion of
        /// IDPVampanhaOferta always apply. Only ID, type and description are selected.
        /// </summary>
        public async Task<List<PVCampanhaOferta>> GetListaPVCampanhaOfertaPorFilialTipoParceiroESafraVigenteAsync(long IDPVampanhaOferta, string IDFilial, string IDTipoParceiro, string IDSafra, long IDGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Reuses the parameter variable to hold the SQL fragment, and ValidaListaIDs runs
                // before anything is spliced in.
                if (!string.IsNullOrEmpty(IDFilial))
                {
                    IDFilial = $@" AND F.IDFILIAL IN({ValidaListaIDs(IDFilial)}) 
                                  AND F.DATAINICIOVIGENCIA <= CURRENT_TIMESTAMP
                                  AND(F.DATAFIMVIGENCIA IS NULL OR F.DATAFIMVIGENCIA >= CURRENT_TIMESTAMP)";
                }

                if (!string.IsNullOrEmpty(IDTipoParceiro))
                {
                    IDTipoParceiro = $@" AND P.IDTIPOPARCEIRO IN({ValidaListaIDs(IDTipoParceiro)})
                                    AND P.DATAINICIOVIGENCIA <= CURRENT_TIMESTAMP
                                    AND(P.DATAFIMVIGENCIA IS NULL OR P.DATAFIMVIGENCIA >= CURRENT_TIMESTAMP)";
                }

                if (!string.IsNullOrEmpty(IDSafra))
                {
                    IDSafra = $@" AND S.IDSAFRA IN({ValidaListaIDs(IDSafra)})
                                    AND S.DATAINICIOVIGENCIA <= CURRENT_TIMESTAMP
                                    AND(S.DATAFIMVIGENCIA IS NULL OR S.DATAFIMVIGENCIA >= CURRENT_TIMESTAMP)";
                }

                // string.Format writes a null argument as an empty string, so a list left null or
                // empty adds no condition. A filter on a LEFT JOIN column turns that join into a
                // required match. Without DISTINCT, a campaign with several matching link rows
                // comes back once per row combination.
                oSQL.SQL = string.Format(@"SELECT
                                PCO.IDPVCAMPANHAOFERTA,
                                PCO.TIPOCAMPANHAOFERTA,
                                PCO.DESCRICAO
                               FROM PVCAMPANHAOFERTA PCO
                               LEFT JOIN PVCAMPANHAOFERTAFILIAL F ON F.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA 
                               LEFT JOIN PVCAMPANHAOFERTATIPOPARCEIRO P ON P.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               LEFT JOIN PVCAMPANHAOFERTASAFRA S ON S.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               WHERE PCO.IDPVCAMPANHAOFERTA <> {0}
                               AND PCO.IDGRUPOEMPRESARIAL = {1}
                               AND PCO.DATAINICIOVIGENCIA <= CURRENT_TIMESTAMP
                               AND (PCO.DATAFIMVIGENCIA IS NULL OR PCO.DATAFIMVIGENCIA >= CURRENT_TIMESTAMP)
                               {2}
                               {3}
                               {4}", IDPVampanhaOferta, IDGrupoEmpresarial, IDFilial, IDTipoParceiro, IDSafra);

                return await oSQL.OpenAsync<PVCampanhaOferta>();
            };
        }

        /// <summary>
        /// INNER JOIN keeps only campaigns that have a link row for this branch that is in force.
        /// The campaign's own dates are not checked. LIMIT 1 means the list holds at most one
        /// campaign.
        /// </summary>
        public async Task<List<PVCampanhaOferta>> GetListaPVCampanhaOfertaPorFilialVigenteAsync(long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // IDFilial is a long, so its formatted text is digits only.
                oSQL.SQL = string.Format($@"SELECT
                                {GetStringPersistableAttributes("PCO")}
                               FROM PVCAMPANHAOFERTA PCO
                               INNER JOIN PVCAMPANHAOFERTAFILIAL F ON F.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA 
                               WHERE F.IDFILIAL = {IDFilial}
                               AND F.DATAINICIOVIGENCIA <= CURRENT_TIMESTAMP
                               AND (F.DATAFIMVIGENCIA IS NULL OR F.DATAFIMVIGENCIA >= CURRENT_TIMESTAMP) LIMIT 1");

                return await oSQL.OpenAsync<PVCampanhaOferta>();
            };
        }

        /// <summary>
        /// Same shape as the branch lookup, over the partner-type link table. The alias F is reused
        /// for that table, and at most one campaign is returned.
        /// </summary>
        public async Task<List<PVCampanhaOferta>> GetListaPVCampanhaOfertaPorTipoParceiroVigenteAsync(long idTipoParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format($@"SELECT
                                {GetStringPersistableAttributes("PCO")}
                               FROM PVCAMPANHAOFERTA PCO
                               INNER JOIN PVCAMPANHAOFERTATIPOPARCEIRO F ON F.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA 
                               WHERE F.IDTIPOPARCEIRO = {idTipoParceiro}
                               AND F.DATAINICIOVIGENCIA <= CURRENT_TIMESTAMP
                               AND (F.DATAFIMVIGENCIA IS NULL OR F.DATAFIMVIGENCIA >= CURRENT_TIMESTAMP) LIMIT 1");

                return await oSQL.OpenAsync<PVCampanhaOferta>();
            };
        }

        /// <summary>
        /// Same shape again, over the harvest link table, and at most one campaign is returned.
        /// </summary>
        public async Task<List<PVCampanhaOferta>> GetListaPVCampanhaOfertaPorSafraVigenteAsync(long idSafra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format($@"SELECT
                                {GetStringPersistableAttributes("PCO")}
                               FROM PVCAMPANHAOFERTA PCO
                               INNER JOIN PVCAMPANHAOFERTASAFRA F ON F.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA 
                               WHERE F.IDSAFRA = {idSafra}
                               AND F.DATAINICIOVIGENCIA <= CURRENT_TIMESTAMP
                               AND (F.DATAFIMVIGENCIA IS NULL OR F.DATAFIMVIGENCIA >= CURRENT_TIMESTAMP) LIMIT 1");

                return await oSQL.OpenAsync<PVCampanhaOferta>();
            };
        }

        /// <summary>
        /// A new entity, as judged by GetGenericExists, that did not come through the API is
        /// stamped with the current time, user and business group from Contexto.Instance before
        /// saving. Entities marked API keep the values they arrive with. Existing entities are
        /// never re-stamped, so their original registration data stays as it is.
        /// </summary>
        public async Task SalvarAsync(PVCampanhaOferta PVCampanhaOferta)
        {
            if (!GetGenericExists(PVCampanhaOferta))
            {
                if (!PVCampanhaOferta.API)
                {
                    PVCampanhaOferta.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                    PVCampanhaOferta.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                    PVCampanhaOferta.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
                }
            }

            await SaveChangesAsync(PVCampanhaOferta);
        }
        /// <summary>
        /// Synchronous twin of SalvarAsync with the same stamping rules; keep the two in step.
        /// </summary>
        public void Salvar(PVCampanhaOferta PVCampanhaOferta)
        {
            if (!GetGenericExists(PVCampanhaOferta))
            {
                if(!PVCampanhaOferta.API)
                {
                    PVCampanhaOferta.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                    PVCampanhaOferta.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                    PVCampanhaOferta.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
                }
            }

            SaveChanges(PVCampanhaOferta);
        }

        /// <summary>
        /// Deletes by primary key through the base class.
        /// </summary>
        public void Excluir(long IDPVCampanhaOferta)
        {
            Remove(IDPVCampanhaOferta);
        }


        #endregion
    }
    /// <summary>
    /// DAO for the link rows that tie a campaign to branches, each with its own validity window.
    /// </summary>
    public class PVCampanhaOfertaFilialDAO : AbstractDAO<PVCampanhaOfertaFilial>
    {
        public PVCampanhaOfertaFilialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        #region "Select/Load"
    
        public async Task<PVCampanhaOfertaFilial> GetAsync(long ID)
        {
            return await GetGenericAsync(ID);
        }
        /// <summary>
        /// Loads every branch link of one campaign, whether in force or not, newest registration
        /// first.
        /// </summary>
        private void PreparaSQLGetListByIDPVCampanhaOferta(ISQLQuery oSQL, long IDPVCampanhaOferta)
        {
            oSQL.SQL = $@"SELECT 
                             {GetStringPersistableAttributes("PCOF")}
                            FROM PVCAMPANHAOFERTAFILIAL PCOF
                            WHERE PCOF.IDPVCAMPANHAOFERTA = @IDPVCAMPANHAOFERTA
                            ORDER BY PCOF.DATAHORACADASTRO DESC";

            oSQL.ParamByName["IDPVCAMPANHAOFERTA"] = IDPVCampanhaOferta;
        }


        public async Task<List<PVCampanhaOfertaFilial>> GetListByIDPVCampanhaOfertaAsync(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);
                return await oSQL.OpenAsync<PVCampanhaOfertaFilial>();
            };
        }

        public List<PVCampanhaOfertaFilial> GetListByIDPVCampanhaOferta(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);
                return oSQL.Open<PVCampanhaOfertaFilial>();
            };
        }

        /// <summary>
        /// Stamps registration time and user only when the row is new. Unlike the campaign save, it
        /// sets no business group and has no API check.
        /// </summary>
        public void Salvar(PVCampanhaOfertaFilial PVCampanhaOfertaFilial)
        {
            if (!GetGenericExists(PVCampanhaOfertaFilial))
            {
                PVCampanhaOfertaFilial.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVCampanhaOfertaFilial.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }

            SaveChanges(PVCampanhaOfertaFilial);
        }

        public void Excluir(long IDPVCampanhaOfertaFilial)
        {
            Remove(IDPVCampanhaOfertaFilial);
        }
        #endregion
    }
    /// <summary>
    /// DAO for complementary products attached to a campaign.
    /// </summary>
    public class PVCampanhaOfertaProdutoComplementarDAO : AbstractDAO<PVCampanhaOfertaProdutoComplementar>
    {
        public PVCampanhaOfertaProdutoComplementarDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        #region "Select/Load"

        public async Task<PVCampanhaOfertaProdutoComplementar> GetAsync(long ID)
        {
            return await GetGenericAsync(ID);
        }

        /// <summary>
        /// Loads every complementary product of one campaign, in or out of force, newest
        /// registration first.
        /// </summary>
        private void PreparaSQLGetListByIDPVCampanhaOferta(ISQLQuery oSQL, long IDPVCampanhaOferta)
        {
            oSQL.SQL = $@"SELECT 
                             {GetStringPersistableAttributes("PCOPC")}
                            FROM PVCAMPANHAOFERTAPRODUTOCOMPLEMENTAR PCOPC
                            WHERE PCOPC.IDPVCAMPANHAOFERTA = @IDPVCAMPANHAOFERTA
                            ORDER BY PCOPC.DATAHORACADASTRO DESC";

            oSQL.ParamByName["IDPVCAMPANHAOFERTA"] = IDPVCampanhaOferta;
        }
 


        public async Task<List<PVCampanhaOfertaProdutoComplementar>> GetListByIDPVCampanhaOfertaAsync(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);
                return await oSQL.OpenAsync<PVCampanhaOfertaProdutoComplementar>();

            };
        }

        public List<PVCampanhaOfertaProdutoComplementar> GetListByIDPVCampanhaOferta(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);
                return oSQL.Open<PVCampanhaOfertaProdutoComplementar>();
            };
        }

        /// <summary>
        /// Finds complementary-product rows for a product whose own window and whose campaign's
        /// window both contain now, within the group. Each scope dimension passes when the campaign
        /// has no link row of that kind, because the LEFT JOIN gives null. Otherwise the joined ID
        /// must equal the requested one. DISTINCT collapses the duplicates that the three LEFT
        /// JOINs produce when a campaign has several link rows.
        /// </summary>
        public async Task<List<PVCampanhaOfertaProdutoComplementar>> GetVigenteByIDProdutoAsync(long IDProduto, long IDfilial, long IDTipoParceiro, long? IDSafra, long IDGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string WhereSafra = "";
                // A null IDSafra restricts the result to campaigns with no harvest link. A value
                // accepts campaigns with no harvest link or with a link to that harvest.
                if (IDSafra.HasValue)
                {
                    // In this subquery the date test reads the outer S row's dates, so the joined
                    // harvest link itself must be in force.
                    WhereSafra = string.Format($@" AND (S.IDSAFRA IS NULL OR (S.IDSAFRA = (SELECT DISTINCT IDSAFRA FROM PVCAMPANHAOFERTASAFRA WHERE IDSAFRA = {IDSafra}
					               AND CURRENT_TIMESTAMP BETWEEN DATETIME(S.DATAINICIOVIGENCIA) AND COALESCE(DATETIME(S.DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                    )))");
                }
                else
                {
                    // With no harvest given, any campaign tied to harvests is excluded.
                    WhereSafra = " AND S.IDSAFRA IS NULL";
                }

                // For the branch and partner-type subqueries, the date test reads the subquery's
                // own rows, with no tie to this campaign. The subquery yields the requested ID
                // when any link row for it, in any campaign, is currently in force. For example,
                // with @IDFILIAL = 3, a campaign with no branch rows passes, one linked to branch
                // 3 passes when some branch-3 row is in force, and one linked only to branch 5
                // fails.
                oSQL.SQL = $@"SELECT DISTINCT
                                {GetStringPersistableAttributes("P")}
                               FROM PVCAMPANHAOFERTA PCO
                               INNER JOIN PVCAMPANHAOFERTAPRODUTOCOMPLEMENTAR P ON P.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA 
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


                               {WhereSafra}";

                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["IDFILIAL"] = IDfilial;
                oSQL.ParamByName["IDTIPOPARCEIRO"] = IDTipoParceiro;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;

                return await oSQL.OpenAsync<PVCampanhaOfertaProdutoComplementar>();
            };
        }

        /// <summary>
        /// Same stamping rule as the branch link save: time and user are set only for a new row.
        /// </summary>
        public void Salvar(PVCampanhaOfertaProdutoComplementar PVCampanhaOfertaProdutoComplementar)
        {
            if (!GetGenericExists(PVCampanhaOfertaProdutoComplementar))
            {
                PVCampanhaOfertaProdutoComplementar.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVCampanhaOfertaProdutoComplementar.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }

            SaveChanges(PVCampanhaOfertaProdutoComplementar);
        }

        public void Excluir(long IDPVCampanhaOfertaProdutoComplementar)
        {
            Remove(IDPVCampanhaOfertaProdutoComplementar);
        }
        #endregion
    }
}
