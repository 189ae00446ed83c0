/*
 * Lists locais not currently linked to any region, for a grid, and loads a single partner's id and
 * name. The list method first reads a ConfiguradorVinculoLocal setting and builds two SQL
 * variants. A ResultConfig of 1 selects the query listing every unlinked active locale in the
 * current business group. Any other result selects the query that keeps only partners already
 * having some locale linked to a region. Every query runs on this DAO's TransactionDB.
 */
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ContainerBuscaVinculoLocaisDAO : AbstractDAO<ContainerBuscaVinculoLocais>
    {
        public ContainerBuscaVinculoLocaisDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        
        public async Task<List<ContainerBuscaVinculoLocais>> GetListParaGridVinculoLocaisAsync()
        {
            // The configuration DAO is built with null for both arguments, so it does not receive
            // this DAO's TransactionDB.
            ConfiguradorVinculoLocalDAO TConfiguracao = new ConfiguradorVinculoLocalDAO(null, null);
            ConfiguradorVinculoLocal ConfigTipoVinculoLocalGrid = TConfiguracao.GetFirst();

            // Keeps locais that are active, whose partner is active and in the current business
            // group, and that appear in no current region link. A link counts as current when
            // today falls within both the REGIAOLOCAL and the REGIAO validity ranges. A null end
            // date is replaced by CURRENT_DATE, so an open-ended link stays current from its start
            // date onward. The LEFT JOINs keep locais with no city or state, and those rows return
            // null CIDADE and ESTADO.
            string SQLTipoVinculoLocalGrid = string.Format(@"SELECT 
                                PA.IDPARCEIRO,
                                PA.NOME AS PARCEIRO,
                                LO.IDLOCAL AS IDLOCAL,
                                LO.DESCRICAO AS LOCAL,
                                CI.DESCRICAO AS CIDADE,
                                UN.SIGLA AS ESTADO
                                 FROM LOCAL LO
                                INNER JOIN PARCEIRO PA ON PA.IDPARCEIRO=LO.IDPARCEIRO
                                LEFT JOIN CIDADE CI ON CI.IDCIDADE=LO.IDCIDADE
                                LEFT JOIN UNIDADEFEDERATIVA UN ON CI.IDUNIDADEFEDERATIVA=UN.IDUNIDADEFEDERATIVA
                                WHERE IDLOCAL NOT IN (
                                  SELECT DISTINCT L.IDLOCAL 
                                        FROM REGIAOLOCAL RL 
                                        INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL AND COALESCE(L.ATIVO,1) = 1 AND L.ELIMINADO = 0
                                        INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO
                                        WHERE CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
	                                AND CURRENT_DATE BETWEEN R.DATAINICIOVIGENCIA AND COALESCE(R.DATAFIMVIGENCIA, CURRENT_DATE))
                                AND LO.ATIVO=1
                                AND PA.ATIVO=1
                                AND PA.IDGRUPOEMPRESARIAL ={0}
                                ORDER BY PA.NOME ASC, LO.DESCRICAO ASC",
                                    Contexto.Instance.IDGrupoEmpresarial
                                    );

            // Same filter as the query above, plus an IN subquery that keeps only partners with at
            // least one active, non-eliminated locale in a current region link. For example, a
            // partner with three locais, one of them linked, shows its two unlinked locais. A
            // partner with no linked locais does not appear at all.
            string SQLTipoVinculoParceiroGrid = string.Format(@"SELECT 
                                            PA.NOME AS PARCEIRO,
                                            PA.IDPARCEIRO AS IDPARCEIRO,
                                            LO.IDLOCAL AS IDLOCAL,
                                            LO.DESCRICAO AS LOCAL,
                                            CI.DESCRICAO AS CIDADE,
                                            UN.SIGLA AS ESTADO
                                                FROM LOCAL LO
                                            INNER JOIN PARCEIRO PA ON PA.IDPARCEIRO=LO.IDPARCEIRO
                                            LEFT JOIN CIDADE CI ON CI.IDCIDADE=LO.IDCIDADE
                                            LEFT JOIN UNIDADEFEDERATIVA UN ON CI.IDUNIDADEFEDERATIVA=UN.IDUNIDADEFEDERATIVA
                                            WHERE IDLOCAL NOT IN (
                                                SELECT DISTINCT L.IDLOCAL 
                                                    FROM REGIAOLOCAL RL 
                                                    INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL AND COALESCE(L.ATIVO,1) = 1 AND L.ELIMINADO = 0
                                                    INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO
                                                    WHERE CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                    AND CURRENT_DATE BETWEEN R.DATAINICIOVIGENCIA AND COALESCE(R.DATAFIMVIGENCIA, CURRENT_DATE))
                                            AND PA.IDPARCEIRO IN (
                                            SELECT DISTINCT PA.IDPARCEIRO 
                                            FROM REGIAOLOCAL RL 
                                            INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL AND COALESCE(L.ATIVO,1) = 1 AND L.ELIMINADO = 0
                                            INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO
                                            INNER JOIN PARCEIRO PA ON PA.IDPARCEIRO=L.IDPARCEIRO
                                            WHERE CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                            AND CURRENT_DATE BETWEEN R.DATAINICIOVIGENCIA AND COALESCE(R.DATAFIMVIGENCIA, CURRENT_DATE))
                                            AND LO.ATIVO=1
                                            AND PA.ATIVO=1
                                            AND PA.IDGRUPOEMPRESARIAL ={0}
                                            ORDER BY PA.NOME ASC, LO.DESCRICAO ASC",
                                        Contexto.Instance.IDGrupoEmpresarial
                                        );
            // Both SQL strings are built before this point, and only the one chosen below is
            // executed.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            { 

                // The null-conditional makes a missing configuration row compare as not equal to
                // 1. That case, like any ResultConfig other than 1, uses the partner-filtered
                // query.
                if (ConfigTipoVinculoLocalGrid?.ResultConfig == 1)
                {
                    oSQL.SQL = SQLTipoVinculoLocalGrid;
                }
                else
                {
                    oSQL.SQL = SQLTipoVinculoParceiroGrid;
                }

                return await oSQL.OpenAsync<ContainerBuscaVinculoLocais>(false);
            }
        }
        /// <summary>
        /// Only IDPARCEIRO and PARCEIRO are selected, so the other properties of the returned
        /// container receive no values from this query.
        /// </summary>
        public async Task<ContainerBuscaVinculoLocais> GetDadosParceiroAsny(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // IDParceiro is a long formatted into the SQL text, and the query does not filter
                // by business group or active state.
                oSQL.SQL = string.Format(@"SELECT
                                    P.IDPARCEIRO,
                                    P.NOME AS PARCEIRO
                                    FROM PARCEIRO P WHERE IDPARCEIRO = {0}", IDParceiro);

                return await oSQL.OpenFirstOrDefaultAsync<ContainerBuscaVinculoLocais>(false);
            }
        }
    }
}
