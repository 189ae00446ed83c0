/*
 * Reads and writes region-local links (table REGIAOLOCAL) on top of AbstractDAO. It builds SQL
 * text and runs it through an ISQLQuery taken from Contexto.Util on the DAO's TransactionDB. List
 * reads go through PreparaSQLGet, which starts from an always-true WHERE and appends optional id
 * and local conditions. The partner query picks one of two SQL texts from the first
 * ConfiguradorVinculoLocal record. Saving only inserts: a link that GetGenericExists already
 * reports is left untouched, and a new one gets its id from the Controller inside the same
 * transaction.
 */
using System;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.DAO;
using System.Threading.Tasks;


namespace CRM.DAO.dao
{
    public class RegiaoLocalDAO : AbstractDAO<Regiaolocal>
    {
        public RegiaoLocalDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Fills oSQL in place. Both filters are optional and are joined with AND, so a call with
        /// no arguments selects every row with the columns listed by
        /// GetStringPersistableAttributes.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDRegiaolocal = null, long? IDLocal = null)
        {            
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM REGIAOLOCAL
                           WHERE 1 = 1 ";
            if (IDRegiaolocal != null)
            {
                oSQL.SQL += " AND IDREGIAOLOCAL = @IDREGIAOLOCAL ";
                oSQL.ParamByName["IDREGIAOLOCAL"] = IDRegiaolocal;
            }
            if (IDLocal != null)
            {
                // With an IDLocal, only links in force today are kept. A null DATAFIMVIGENCIA is
                // replaced by CURRENT_DATE, so an open-ended link that started on or before today
                // passes, while one starting tomorrow does not.
                oSQL.SQL += @"AND IDLOCAL = @IDLOCAL 
                            AND CURRENT_DATE BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)";
                oSQL.ParamByName["IDLOCAL"] = IDLocal;
            }
        }

        /// <summary>
        /// Lists the partner's active locals that have no region link in force today, within the
        /// context business group, ordered by partner and then local name. Columns are aliased to
        /// fill Regiaolocal properties.
        /// </summary>
        public async Task<List<Regiaolocal>> GetDadosParceiroVinculoLocaisAsny(long IDParceiro)
        {
            // Only the first configurator record is read; its ResultConfig decides which SQL text
            // runs below.
            ConfiguradorVinculoLocal Configurador = new ConfiguradorVinculoLocalDAO().GetFirst();

            string SQL = "";
            // The NOT IN subquery collects locals that have a current link. Both the link and its
            // region must be inside their validity windows, and the local must be active (null
            // counts as active) and not eliminated. IDParceiro and the group id are formatted into
            // the text as numbers.
            string SQLSomenteLocaisNaoVinculadoaRegiaoAtual = String.Format(@"SELECT 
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
                                AND LO.ATIVO=1
                                AND PA.ATIVO=1
                                AND PA.IDPARCEIRO = {0}
                                AND PA.IDGRUPOEMPRESARIAL ={1}
                                ORDER BY PA.NOME ASC, LO.DESCRICAO ASC", IDParceiro, Contexto.Instance.IDGrupoEmpresarial);

            // Uses the same filters as the previous text and adds one more: the partner must
            // already have at least one local with a current region link. A partner with no
            // current links gets an empty list from this text.
            string SQLAlemDosVinculadosTambemTragaNaoVinculados = String.Format(@"SELECT 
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
                                            AND PA.IDPARCEIRO = {0}
                                            AND PA.IDGRUPOEMPRESARIAL ={1}
                                            ORDER BY PA.NOME ASC, LO.DESCRICAO ASC", IDParceiro, Contexto.Instance.IDGrupoEmpresarial);

            // ResultConfig 1 selects the first text; any other value, including 0, selects the
            // second.
            if(Configurador.ResultConfig == 1)
            {
                SQL = SQLSomenteLocaisNaoVinculadoaRegiaoAtual;
            }
            else
            {
                SQL = SQLAlemDosVinculadosTambemTragaNaoVinculados;
            }
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SQL;
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return await oSQL.OpenAsync<Regiaolocal>();
            }
        }

        /// <summary>
        /// Has no filters, so it also returns links whose validity has ended.
        /// </summary>
        public async Task<List<Regiaolocal>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<Regiaolocal>();
            }
        }

        /// <summary>
        /// Returns only the current links of one local, through the validity condition in
        /// PreparaSQLGet.
        /// </summary>
        public async Task<List<Regiaolocal>> GetListVigenteByIDLocalAsync(long IDLocal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, null, IDLocal);
                return await oSQL.OpenAsync<Regiaolocal>();
            }
        }        

        /// <summary>
        /// Only inserts. When GetGenericExists finds the link, the method returns without writing,
        /// so changes to an existing record are not saved here. The next id is drawn for
        /// REGIAOLOCAL in the same TransactionDB before SaveChanges runs.
        /// </summary>
        public void Salvar(Regiaolocal Regiaolocal)
        {
            if (!GetGenericExists(Regiaolocal))
            {
                Regiaolocal.idregiaolocal = Controller.GetNextID("REGIAOLOCAL", "", null, TransactionDB);
                SaveChanges(Regiaolocal);
            }
        }

        /// <summary>
        /// Does the same exists check as Salvar. Only the final save is awaited; the id lookup runs
        /// synchronously.
        /// </summary>
        public async Task SalvarAsync(Regiaolocal Regiaolocal)
        {
            if (!GetGenericExists(Regiaolocal))
            {
                Regiaolocal.idregiaolocal = Controller.GetNextID("REGIAOLOCAL", "", null, TransactionDB);
                await SaveChangesAsync(Regiaolocal);
            }
        }

        /// <summary>
        /// Deletes by primary key through the base Remove.
        /// </summary>
        public void Excluir(long IDRegiaolocal)
        {
            Remove(IDRegiaolocal);
        }
    }
}
