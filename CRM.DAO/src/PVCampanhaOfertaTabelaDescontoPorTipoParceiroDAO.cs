/*
 * Handles discount tables defined per partner type within an offer campaign. Saving passes the
 * entity straight to the base SaveChangesAsync, with no ID, user or group assigned here, so those
 * come from the entity as given. Key lookups come in awaitable and blocking forms that return the
 * first match or the default value. GetListByCampanhaOferta returns only tables whose validity
 * window contains the current time. GetTabelasDisponiveis picks the tables in force for the
 * current business group, the caller's filial and the first order item's safra.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVCampanhaOfertaTabelaDescontoPorTipoParceiroDAO : AbstractDAO<PVCampanhaOfertaTabelaDescontoPorTipoParceiro>
    {
        public PVCampanhaOfertaTabelaDescontoPorTipoParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task SalvarAsync(PVCampanhaOfertaTabelaDescontoPorTipoParceiro tabelaDesconto)
        {
            await SaveChangesAsync(tabelaDesconto);
        }

        public void Exluir(long IDPVCampanhaOfertaTabelaDescontoPorTipoParceiro)
        {
            Remove(IDPVCampanhaOfertaTabelaDescontoPorTipoParceiro);
        }

        /// <summary>
        /// A null DATAHORAFIMVIGENCIA falls back to CURRENT_TIMESTAMP, so a table with no end date
        /// counts as in force from its start onward, and one starting tomorrow is left out. The
        /// alias is null because the FROM clause has none.
        /// </summary>
        public async Task<List<PVCampanhaOfertaTabelaDescontoPorTipoParceiro>> GetListByCampanhaOferta(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                                FROM PVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO
                                WHERE IDPVCAMPANHAOFERTA = @IDPVCAMPANHAOFERTA
                                AND CURRENT_TIMESTAMP BETWEEN DATETIME(DATAHORAINICIOVIGENCIA) AND COALESCE(DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)";
                oSQL.ParamByName["IDPVCAMPANHAOFERTA"] = IDPVCampanhaOferta;

                return await oSQL.OpenAsync<PVCampanhaOfertaTabelaDescontoPorTipoParceiro>();
            }
        }

        /// <summary>
        /// OpenFirstOrDefaultAsync yields the default value when no row has this key, so callers
        /// check the result before use.
        /// </summary>
        public async Task<PVCampanhaOfertaTabelaDescontoPorTipoParceiro> GetAsync(long IDPVCampanhaOfertaTabelaDescontoPorTipoParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                                FROM PVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO
                                WHERE IDPVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO = @IDPVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO";
                oSQL.ParamByName["IDPVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO"] = IDPVCampanhaOfertaTabelaDescontoPorTipoParceiro;

                return await oSQL.OpenFirstOrDefaultAsync<PVCampanhaOfertaTabelaDescontoPorTipoParceiro>();
            }
        }

        /// <summary>
        /// Blocking form of GetAsync with the same SQL text; keep the two queries in step when
        /// editing either.
        /// </summary>
        public PVCampanhaOfertaTabelaDescontoPorTipoParceiro Get(long IDPVCampanhaOfertaTabelaDescontoPorTipoParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                                FROM PVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO
                                WHERE IDPVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO = @IDPVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO";
                oSQL.ParamByName["IDPVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO"] = IDPVCampanhaOfertaTabelaDescontoPorTipoParceiro;

                return oSQL.OpenFirstOrDefault<PVCampanhaOfertaTabelaDescontoPorTipoParceiro>();
            }
        }

        public async Task<List<PVCampanhaOfertaTabelaDescontoPorTipoParceiro>> GetTabelasDisponiveis(ContainerBuscaCampanhaOfertaParam containerCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT DISTINCT
                                {GetStringPersistableAttributes("P")}
                               FROM  PVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO P
                               INNER JOIN PVCAMPANHAOFERTA PCO ON P.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               LEFT JOIN PVCAMPANHAOFERTAFILIAL F ON F.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               LEFT JOIN PVCAMPANHAOFERTATIPOPARCEIRO TP ON TP.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               LEFT JOIN PVCAMPANHAOFERTASAFRA S ON S.IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                               WHERE
                                PCO.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL               
                                AND CURRENT_TIMESTAMP BETWEEN DATETIME(P.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(P.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)        
                                AND CURRENT_TIMESTAMP BETWEEN DATETIME(PCO.DATAINICIOVIGENCIA) AND COALESCE(DATETIME(PCO.DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
                               AND (F.IDFILIAL IS NULL 
          					               OR (F.IDFILIAL = (SELECT DISTINCT IDFILIAL
          						            FROM PVCAMPANHAOFERTAFILIAL 
          						            WHERE IDFILIAL = @IDFILIAL
                                    AND IDPVCAMPANHAOFERTA = PCO.IDPVCAMPANHAOFERTA
                                    AND CURRENT_TIMESTAMP BETWEEN DATETIME(DATAINICIOVIGENCIA) AND COALESCE(DATETIME(DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                )))
          
                                AND (S.IDSAFRA IS NULL 
          					                OR (S.IDSAFRA = (SELECT DISTINCT IDSAFRA 
        						                FROM PVCAMPANHAOFERTASAFRA 
          						              WHERE IDSAFRA = @IDSAFRA                
                                      AND CURRENT_TIMESTAMP BETWEEN DATETIME(DATAINICIOVIGENCIA) AND COALESCE(DATETIME(DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
                               )))";

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDFILIAL"] = containerCampanhaOferta.IDfilial;
                // The safra comes from the first order item only, so items with safras 3 and 5
                // give 3. With no items, -1 is bound; it matches no subquery row unless a safra
                // has that ID, which leaves only campaigns with no safra link. ItensPedido must
                // not be null.
                oSQL.ParamByName["IDSAFRA"] = containerCampanhaOferta.ItensPedido.Count > 0 ? (long?)containerCampanhaOferta.ItensPedido.Select(x => x.IDSafra).FirstOrDefault() : (long?)-1;

                return await oSQL.OpenAsync<PVCampanhaOfertaTabelaDescontoPorTipoParceiro>();
            }
        }
    }
}
