/*
 * Stores KPINotasEmitidas rows and supplies the note totals that feed them. Reads and writes by
 * key use the generic AbstractDAO helpers. The user filter, latest-record, full listing and
 * existence checks run their own SQL on KPINOTASEMITIDAS through the constructor's transaction.
 * GetDados sums LOCALNOTAFISCAL values per date and user for a range, applying the EXCECAOVENDAS
 * rules. It returns null without querying when Contexto reports a Smart context.
 */
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace CRM.DAO.dao
{
    public class KPINotasEmitidasDAO : AbstractDAO<KPINotasEmitidas>
    {
        public KPINotasEmitidasDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) :
            base(TransactionDB, Controller) { }

        public async Task<KPINotasEmitidas> GetAsync(long IDKPINotasEmitidas) { return await GetGenericAsync(IDKPINotasEmitidas, null, null); }
        public KPINotasEmitidas Get(long IDKPINotasEmitidas) { return GetGeneric(IDKPINotasEmitidas); }
        /// <summary>
        /// Matches IDUSUARIO through a bound parameter; GetByUsuarioAsync below runs the same
        /// statement asynchronously.
        /// </summary>
        public List<KPINotasEmitidas> GetByUsuario(long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
	                            " + GetStringPersistableAttributes() + @"
                            FROM KPINOTASEMITIDAS
                            WHERE IDUSUARIO = @IDUSUARIO";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                return oSQL.Open<KPINotasEmitidas>();
            }
        }
        public async Task<List<KPINotasEmitidas>> GetByUsuarioAsync(long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
	                            " + GetStringPersistableAttributes() + @"
                            FROM KPINOTASEMITIDAS
                            WHERE IDUSUARIO = @IDUSUARIO";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                return await oSQL.OpenAsync<KPINotasEmitidas>(false);
            }
        }
        /// <summary>
        /// Descending ID order with LIMIT 1 returns the row with the highest IDKPINOTASEMITIDAS;
        /// the sync version below uses the same SQL.
        /// </summary>
        public async Task<KPINotasEmitidas> GetUltimoRegistroAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
	                            FROM KPINOTASEMITIDAS
                                ORDER BY IDKPINOTASEMITIDAS DESC LIMIT 1";
                return await oSQL.OpenFirstOrDefaultAsync<KPINotasEmitidas>(false);
            }
        }
        public KPINotasEmitidas GetUltimoRegistro()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
	                            FROM KPINOTASEMITIDAS
                                ORDER BY IDKPINOTASEMITIDAS DESC LIMIT 1";
                return oSQL.OpenFirstOrDefault<KPINotasEmitidas>();
            }
        }
        /// <summary>
        /// Saves without assigning an ID first, so key handling is left entirely to
        /// SaveChangesAsync.
        /// </summary>
        public async Task Salvar(KPINotasEmitidas KPINotasEmitidas) { await SaveChangesAsync(KPINotasEmitidas); }

        public void Excluir(long IDKPINotasEmitidas) { Remove(IDKPINotasEmitidas); }

        /// <summary>
        /// Returns one row per LNF.DATA and user (GROUP BY 1, 2) holding the signed sum of note
        /// values. As in KPIAtendimentoDAO, a Smart context yields null rather than an empty list.
        /// </summary>
        public async Task<List<ContainerKPINotasEmitidasConsulta>> GetDados(DateTime DataInicio, DateTime DataFim)
        {
            if (Contexto.Instance.ContextoSmart())
                return null;

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // A note adds its VALOR when it has no EXCECAOVENDAS match or its MUDARSINAL
                // differs from 1. Otherwise it is subtracted, which includes a match whose
                // MUDARSINAL is null, since that comparison is then unknown. Notes whose exception
                // has DESCONSIDERAR = 1 are dropped, and COALESCE keeps unmatched notes. Example:
                // for one user and day, a note of 100 with no exception plus a note of 30 with
                // MUDARSINAL = 1 gives VALOR 70. The inner join with VIEW_LOCALUSUARIO ties each
                // note to the users of its IDLOCAL.
                oSQL.SQL = @"SELECT 	
                                LNF.DATA, 
	                            L.IDUSUARIO, 
	                            SUM(
		                            CASE
			                            WHEN EV.TIPOOPERACAO IS NULL OR EV.MUDARSINAL != 1 THEN
				                            LNF.VALOR
			                            ELSE
				                            - LNF.VALOR
			                            END
	                            ) AS VALOR 
	                            FROM LOCALNOTAFISCAL LNF 
	                            INNER JOIN VIEW_LOCALUSUARIO L on (L.IDLOCAL = LNF.IDLOCAL)
	                            left join EXCECAOVENDAS EV on (EV.TIPOOPERACAO = LNF.TIPOOPERACAO)
	                            WHERE LNF.DATA BETWEEN @DATAINICIO AND @DATAFIM
	                            AND COALESCE(EV.DESCONSIDERAR, 0) != 1
	                            GROUP BY 1, 2";

                oSQL.ParamByName["DATAINICIO"] = DataInicio;
                oSQL.ParamByName["DATAFIM"] = DataFim;
                return await oSQL.OpenAsync<ContainerKPINotasEmitidasConsulta>(false);
            }
        }
        /// <summary>
        /// COUNT is aliased CHAVEINT so it fills EntidadeGenerica.ChaveInt. The result is true when
        /// KPINOTASEMITIDAS has any row.
        /// </summary>
        public async Task<bool> ExistemRegistros()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                oSQL.SQL = @"SELECT COUNT(IDKPINOTASEMITIDAS) AS CHAVEINT
	                            FROM KPINOTASEMITIDAS";

                return (await oSQL.OpenAsync<EntidadeGenerica>(false)).FirstOrDefault().ChaveInt > 0;
            }
        }
        /// <summary>
        /// Loads every KPINOTASEMITIDAS row with no filter, unlike GetByUsuarioAsync.
        /// </summary>
        public async Task<List<KPINotasEmitidas>> GetRegistrosExistentesAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
	                            FROM KPINOTASEMITIDAS";

                return await oSQL.OpenAsync<KPINotasEmitidas>(false);
            }
        }
    }
}
