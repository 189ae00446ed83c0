/*
 * Reads and writes the complementary product-class entries attached to offer campaigns, through
 * the generic base DAO. The central query returns the entries for one product class that are valid
 * right now, narrowed by business group, branch, partner type and optionally harvest; a campaign
 * with no rows for one of these dimensions is open to every value of it. The two campaign list
 * methods share one SQL builder, so the synchronous and asynchronous versions run the same
 * statement. Saving stamps the creation date and user only on records that do not exist yet.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PVCampanhaOfertaClasseDeProdutoComplementarDAO : AbstractDAO<PVCampanhaOfertaClasseDeProdutoComplementar>
    {
        public PVCampanhaOfertaClasseDeProdutoComplementarDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) {}

        /// <summary>
        /// Loads one entry by primary key through the base class's generic lookup.
        /// </summary>
        public async Task<PVCampanhaOfertaClasseDeProdutoComplementar> GetAsync(long ID)
        {
            return await GetGenericAsync(ID);
        }

        // Condição carência para verificar existência de registro em PVCampanhaOfertaSafra de acordo com o seleciondo em PVCampanhaOferta.
        // Desta forma, caso a campanha esteja marcada como safra, validar se a safra selecionada coincide.
        public async Task<List<PVCampanhaOfertaClasseDeProdutoComplementar>> GetVigenteByIDClasseProdutoAsync(long IDClasseProduto, long IDfilial, long IDTipoParceiro,long? IDSafra, long IDGrupoEmpresarial)
        {
            // Every validity check in this query reads as "now between start and end", with a null
            // end turned into the current time by COALESCE so it counts as open-ended: a row that
            // started last month with no end date passes, and one starting tomorrow does not.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The harvest clause is built in C# because @IDSAFRA is bound only when an ID is
                // given. With an ID, a campaign passes if it has no harvest row, or if its harvest
                // equals the requested one while that harvest has a row that is currently valid.
                string AndSafra = "";
                if (IDSafra != null)
                {
                    AndSafra = @" AND (S.IDSAFRA IS NULL OR (S.IDSAFRA = (SELECT DISTINCT IDSAFRA FROM PVCAMPANHAOFERTASAFRA WHERE IDSAFRA = @IDSAFRA
					                    AND CURRENT_TIMESTAMP BETWEEN DATETIME(DATAINICIOVIGENCIA) AND COALESCE(DATETIME(DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                    )))";
                    oSQL.ParamByName["IDSAFRA"] = IDSafra;
                }
                else
                {
                    // With no harvest ID, only campaigns without any harvest row survive, so a
                    // campaign tied to any harvest is dropped.
                    AndSafra = " AND S.IDSAFRA IS NULL";
                }
                // DISTINCT is needed because the three LEFT JOINs repeat each entry once per
                // branch, partner-type and harvest row of its campaign. For example, 2 branches
                // and 3 partner types give 6 copies before DISTINCT. The branch and partner-type
                // tests accept a NULL from the LEFT JOIN, meaning no such row, or a value equal to
                // the requested ID while some row for that ID is currently valid. The column list
                // uses alias P, so only the entry table's columns are mapped.
                oSQL.SQL = @"SELECT DISTINCT
                                " + GetStringPersistableAttributes("P") + @"
                               FROM PVCAMPANHAOFERTA PCO
                               INNER JOIN PVCAMPANHAOFERTACLASSEDEPRODUTOCOMPLEMENTAR P ON P.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA 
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


                               " + AndSafra;
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseProduto;
                oSQL.ParamByName["IDFILIAL"] = IDfilial;
                oSQL.ParamByName["IDTIPOPARCEIRO"] = IDTipoParceiro;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
                return await oSQL.OpenAsync<PVCampanhaOfertaClasseDeProdutoComplementar>();
            }
        }

        /// <summary>
        /// Sets the SQL and parameter for both list methods, newest registration first.
        /// </summary>
        private void PreparaSQLGetListByIDPVCampanhaOferta(ISQLQuery oSQL, long IDPVCampanhaOferta)
        {
            oSQL.SQL = @"SELECT 
                             " + GetStringPersistableAttributes("PCOCPC") + @"
                            FROM PVCAMPANHAOFERTACLASSEDEPRODUTOCOMPLEMENTAR PCOCPC
                            WHERE PCOCPC.IDPVCAMPANHAOFERTA = @IDPVCAMPANHAOFERTA
                            ORDER BY PCOCPC.DATAHORACADASTRO DESC";
            oSQL.ParamByName["IDPVCAMPANHAOFERTA"] = IDPVCampanhaOferta;
        }

        public async Task<List<PVCampanhaOfertaClasseDeProdutoComplementar>> GetListByIDPVCampanhaOfertaAsync(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);
                return await oSQL.OpenAsync<PVCampanhaOfertaClasseDeProdutoComplementar>();
            }
        }

        /// <summary>
        /// Blocking counterpart of the asynchronous list method, running the same statement.
        /// </summary>
        public List<PVCampanhaOfertaClasseDeProdutoComplementar> GetListByIDPVCampanhaOferta(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);
                return oSQL.Open<PVCampanhaOfertaClasseDeProdutoComplementar>();
            }
        }

        /// <summary>
        /// If the base class reports the record as not yet existing, it gets the context's current
        /// time and user as its creation stamp. An existing record keeps whatever creation fields
        /// it already carries. Both cases go to SaveChanges.
        /// </summary>
        public void Salvar(PVCampanhaOfertaClasseDeProdutoComplementar PVCampanhaOfertaClasseDeProdutoComplementar)
        {
            if (!GetGenericExists(PVCampanhaOfertaClasseDeProdutoComplementar))
            {
                PVCampanhaOfertaClasseDeProdutoComplementar.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVCampanhaOfertaClasseDeProdutoComplementar.IDUsuarioCadastro = Contexto.Instance.IDUsuario;

            }
            SaveChanges(PVCampanhaOfertaClasseDeProdutoComplementar);
        }

        /// <summary>
        /// Passes the ID straight to the base class's Remove.
        /// </summary>
        public void Excluir(long IDPVCampanhaOfertaClasseDeProduto)
        {
            Remove(IDPVCampanhaOfertaClasseDeProduto);
        }
    }
}
