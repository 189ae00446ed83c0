/*
 * Reads and writes the discount-table rows of an offer campaign through the AbstractDAO base.
 * Every query runs on a new ISQLQuery bound to the DAO's TransactionDB and is disposed at the end
 * of its using block. SalvarAsync gives a new row an ID from the Controller, plus the user and
 * business group from Contexto.Instance, so those must be set before a save. GetTabelasDisponiveis
 * picks the tables that are in force now for the current business group, the caller's filial and
 * the safra of the first order item.
 */
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVCampanhaOfertaTabelaDescontoDAO : AbstractDAO<PVCampanhaOfertaTabelaDesconto>
    {
        public PVCampanhaOfertaTabelaDescontoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// GetGenericExists decides between a new row and an existing one. Only a row it reports as
        /// absent gets a fresh ID, creator and group, so an existing row is saved with the values
        /// it already carries.
        /// </summary>
        public async Task SalvarAsync(PVCampanhaOfertaTabelaDesconto tabelaDesconto)
        {
            if (!GetGenericExists(tabelaDesconto))
            {
                // The next ID is requested per table, using the entity's __TableName, before the
                // save that writes it.
                tabelaDesconto.IDPVCampanhaOfertaTabelaDesconto = Controller.GetNextID(tabelaDesconto.__TableName);
                tabelaDesconto.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                tabelaDesconto.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
            }

            await SaveChangesAsync(tabelaDesconto);
        }

        public void Exluir(long iDPVCampanhaOfertaTabelaDesconto)
        {
            Remove(iDPVCampanhaOfertaTabelaDesconto);
        }

        /// <summary>
        /// Returns every table of the campaign with no validity filter, so expired tables come back
        /// too. The PVCTD alias is passed to GetStringPersistableAttributes so the column list
        /// matches the FROM clause.
        /// </summary>
        public async Task<List<PVCampanhaOfertaTabelaDesconto>> GetListByIDPVCampanhaOfertaAsync(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT 
                                    {GetStringPersistableAttributes("PVCTD")}
                                FROM 
                                    PVCampanhaOfertaTabelaDesconto PVCTD
                                WHERE 
                                    PVCTD.IDPVCAMPANHAOFERTA = @IDPVCAMPANHAOFERTA";

                oSQL.ParamByName["IDPVCAMPANHAOFERTA"] = IDPVCampanhaOferta;

                return await oSQL.OpenAsync<PVCampanhaOfertaTabelaDesconto>();
            }
        }

        /// <summary>
        /// Reads Contexto.Instance and containerCampanhaOferta.ItensPedido while binding
        /// parameters, so neither may be null.
        /// </summary>
        public async Task<List<PVCampanhaOfertaTabelaDesconto>> GetTabelasDisponiveis(ContainerBuscaCampanhaOfertaParam containerCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Each window test has the form CURRENT_TIMESTAMP BETWEEN start AND COALESCE(end,
                // CURRENT_TIMESTAMP), so a null end means open-ended: a start of yesterday with no
                // end passes, and a start of tomorrow fails. The inner join to the brand table
                // drops any table without a brand row in force. A campaign with no filial or safra
                // link passes through the IS NULL branch. Otherwise the joined link must equal the
                // subquery result, which holds the parameter only when it is linked to that
                // campaign with a current window. DISTINCT folds the repeated rows the joins
                // produce.
                oSQL.SQL = $@"SELECT DISTINCT
                                {GetStringPersistableAttributes("P")}
                               FROM  PVCAMPANHAOFERTATABELADESCONTO P
                               INNER JOIN PVCAMPANHAOFERTA PCO ON P.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               INNER JOIN PVCAMPANHAOFERTATABELADESCONTOMARCA PM ON PM.IDPVCAMPANHAOFERTATABELADESCONTO = P.IDPVCAMPANHAOFERTATABELADESCONTO
                               LEFT JOIN PVCAMPANHAOFERTAFILIAL F ON F.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               LEFT JOIN PVCAMPANHAOFERTATIPOPARCEIRO TP ON TP.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               LEFT JOIN PVCAMPANHAOFERTASAFRA S ON S.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               WHERE
                                PCO.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL               
                                AND CURRENT_TIMESTAMP BETWEEN DATETIME(P.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(P.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)        
                                AND CURRENT_TIMESTAMP BETWEEN DATETIME(PCO.DATAINICIOVIGENCIA) AND COALESCE(DATETIME(PCO.DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
	                              AND CURRENT_TIMESTAMP BETWEEN DATETIME(PM.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(PM.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP) 
                               AND (F.IDFILIAL IS NULL 
          					               OR (F.IDFILIAL = (SELECT DISTINCT IDFILIAL
          						            FROM PVCAMPANHAOFERTAFILIAL 
          						            WHERE IDFILIAL = @IDFILIAL            
                                    AND IDPVCAMPANHAOFERTA = F.IDPVCAMPANHAOFERTA
                                    AND CURRENT_TIMESTAMP BETWEEN DATETIME(DATAINICIOVIGENCIA) AND COALESCE(DATETIME(DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                )))
          
                                AND (S.IDSAFRA IS NULL 
          					                OR (S.IDSAFRA = (SELECT DISTINCT IDSAFRA 
        						                FROM PVCAMPANHAOFERTASAFRA 
          						              WHERE IDSAFRA = @IDSAFRA                
                                      AND IDPVCAMPANHAOFERTA = S.IDPVCAMPANHAOFERTA
                                      AND CURRENT_TIMESTAMP BETWEEN DATETIME(DATAINICIOVIGENCIA) AND COALESCE(DATETIME(DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
                               )))";

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDFILIAL"] = containerCampanhaOferta.IDfilial;
                // Only the first order item's safra is used, so items with safras 7 and 9 give 7.
                // With no items the value is -1, the subquery finds nothing unless a safra has
                // that ID, and only campaigns without safra links pass.
                oSQL.ParamByName["IDSAFRA"] = containerCampanhaOferta.ItensPedido.Count > 0 ? (long?)containerCampanhaOferta.ItensPedido.Select(x => x.IDSafra).FirstOrDefault() : (long?)-1;

                return await oSQL.OpenAsync<PVCampanhaOfertaTabelaDesconto>();
            }
        }

    }
}
