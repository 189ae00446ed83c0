/*
 * Reads and removes marketing approval rules in REGRAAPROVACAOMARKETING; most reads are scoped to
 * the business group in Contexto.Instance. In the SQL, TIPOAPROVACAO 2 is the type
 * GetRegraAtivaPorTipoAprovacao uses for Reembolso, and 1 is the type it uses for every other
 * value. The usage checks look for block rows that reference a rule: POMARKETINGBLOQUEIO for
 * planning and SOLICITACAOREEMBOLSOBLOQUEIO for reimbursement. Each check has a synchronous and an
 * async form. Column lists come from the base's GetStringPersistableAttributes, with the alias R
 * passed when the query joins.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class RegraAprovacaoMarketingDAO : AbstractDAO<Entidades.entidades.RegraAprovacaoMarketing>
    {
        public RegraAprovacaoMarketingDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = default)
            : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Looks up one rule by ID with no business-group filter; when no row matches, the result
        /// is whatever OpenFirstOrDefault yields.
        /// </summary>
        public Entidades.entidades.RegraAprovacaoMarketing Get(long IDRegraAprovacaoMarketing)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM REGRAAPROVACAOMARKETING
                                WHERE IDREGRAAPROVACAOMARKETING = @IDREGRAAPROVACAOMARKETING";
                oSQL.ParamByName["IDREGRAAPROVACAOMARKETING"] = IDRegraAprovacaoMarketing;
                return oSQL.OpenFirstOrDefault<Entidades.entidades.RegraAprovacaoMarketing>();
            }
        }

        /// <summary>
        /// Passes the rule ID to the base Remove; nothing here calls RegraJaUtilizada first.
        /// </summary>
        public void Remover(long IDRegraAprovacaoMarketing)
        {
            Remove(IDRegraAprovacaoMarketing);
        }

        /// <summary>
        /// All rules of the current business group, active or not and of either approval type.
        /// </summary>
        public List<Entidades.entidades.RegraAprovacaoMarketing> GetListPorGrupoEmpresarial()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM REGRAAPROVACAOMARKETING
                                WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<Entidades.entidades.RegraAprovacaoMarketing>();
            }
        }

        /// <summary>
        /// Returns every active type 1 rule of the group; GetRegraAtivaPorTipoAprovacao for a
        /// non-Reembolso type returns only the first row of this same set.
        /// </summary>
        public List<Entidades.entidades.RegraAprovacaoMarketing> GetListPlanejamentoPorGrupoEmpresarial()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM REGRAAPROVACAOMARKETING
                                WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL AND ATIVO = 1 AND TIPOAPROVACAO = 1 ";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<Entidades.entidades.RegraAprovacaoMarketing>();
            }
        }

        /// <summary>
        /// True when the current group has at least one active type 2 rule; whole rows are loaded
        /// just so they can be counted.
        /// </summary>
        public bool ExisteRegraAprovacaoParaSoliciacaoReembolso()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM REGRAAPROVACAOMARKETING
                                WHERE TIPOAPROVACAO = 2 
                                AND ATIVO = 1 
                                AND IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<Entidades.entidades.RegraAprovacaoMarketing>().Count > 0;
            }
        }


        /// <summary>
        /// Same filter as the check above, but returns one rule. No ORDER BY is set, so when
        /// several are active, the one returned is not fixed.
        /// </summary>
        public Entidades.entidades.RegraAprovacaoMarketing GetRegraAprovacaoMarketingPorGrupoETipoReembolso()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM REGRAAPROVACAOMARKETING
                                WHERE TIPOAPROVACAO = 2 
                                AND ATIVO = 1 
                                AND IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.OpenFirstOrDefault<Entidades.entidades.RegraAprovacaoMarketing>();
            }
        }


        /// <summary>
        /// Planejamento counts any planning block row that points at the rule. Every other type
        /// counts only reimbursement blocks whose SITUACAO is AguardandoAprovacao, so blocks that
        /// have moved on to another situation do not make the rule used.
        /// </summary>
        public async Task<bool> RegraJaUtilizadaAsync(long IDRegraAprovacaoMarketing, TipoAprovacaoMarketingEnum Tipo)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                if (Tipo == TipoAprovacaoMarketingEnum.Planejamento)
                {
                    oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("R")} 
                                FROM REGRAAPROVACAOMARKETING R 
                                INNER JOIN POMARKETINGBLOQUEIO B ON R.IDREGRAAPROVACAOMARKETING = B.IDREGRAAPROVACAOMARKETING 
                                WHERE R.IDREGRAAPROVACAOMARKETING = {IDRegraAprovacaoMarketing}";
                }
                else
                {
                    oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("R")} 
                                FROM REGRAAPROVACAOMARKETING R 
                                INNER JOIN SOLICITACAOREEMBOLSOBLOQUEIO B ON R.IDREGRAAPROVACAOMARKETING = B.IDREGRAAPROVACAOMARKETING 
                                WHERE R.IDREGRAAPROVACAOMARKETING = {IDRegraAprovacaoMarketing}
                                AND B.SITUACAO IN ({(long)SolicitacaoReembolsoAprovacaoSituacao.AguardandoAprovacao})";
                }
                oSQL.ParamByName["IDREGRAAPROVACAOMARKETING"] = IDRegraAprovacaoMarketing;
                var Result = await oSQL.OpenAsync<Entidades.entidades.RegraAprovacaoMarketing>(false);
                // The INNER JOIN gives one row per matching block, so any count above zero means
                // in use; a null list counts as not used.
                return Result != null && Result.Count > 0;
            }
        }

        /// <summary>
        /// Synchronous form of RegraJaUtilizadaAsync with the same rule for each type; here the
        /// rule ID is bound as the named parameter.
        /// </summary>
        public bool RegraJaUtilizada(long IDRegraAprovacaoMarketing, TipoAprovacaoMarketingEnum Tipo)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                if (Tipo == TipoAprovacaoMarketingEnum.Planejamento)
                {
                    oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("R")} 
                                FROM REGRAAPROVACAOMARKETING R 
                                INNER JOIN POMARKETINGBLOQUEIO B ON R.IDREGRAAPROVACAOMARKETING = B.IDREGRAAPROVACAOMARKETING 
                                WHERE R.IDREGRAAPROVACAOMARKETING = @IDREGRAAPROVACAOMARKETING";
                }
                else
                {
                    oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("R")} 
                                FROM REGRAAPROVACAOMARKETING R 
                                INNER JOIN SOLICITACAOREEMBOLSOBLOQUEIO B ON R.IDREGRAAPROVACAOMARKETING = B.IDREGRAAPROVACAOMARKETING 
                                WHERE R.IDREGRAAPROVACAOMARKETING = @IDREGRAAPROVACAOMARKETING
                                AND B.SITUACAO IN ({Convert.ToInt32(SolicitacaoReembolsoAprovacaoSituacao.AguardandoAprovacao)})";
                }
                oSQL.ParamByName["IDREGRAAPROVACAOMARKETING"] = IDRegraAprovacaoMarketing;
                var Result = oSQL.Open<Entidades.entidades.RegraAprovacaoMarketing>();
                return Result != null && Result.Count > 0;
            }
        }

        /// <summary>
        /// Counts reimbursement blocks in any situation, unlike the non-Planejamento branch of
        /// RegraJaUtilizadaAsync, which counts only those awaiting approval.
        /// </summary>
        public async Task<bool> RegraJaUtilizadaReembolsoAsync(long IDRegraAprovacaoMarketing)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("R")} 
                                FROM REGRAAPROVACAOMARKETING R 
                                INNER JOIN SOLICITACAOREEMBOLSOBLOQUEIO B ON R.IDREGRAAPROVACAOMARKETING = B.IDREGRAAPROVACAOMARKETING 
                                WHERE R.IDREGRAAPROVACAOMARKETING = @IDREGRAAPROVACAOMARKETING";
                oSQL.ParamByName["IDREGRAAPROVACAOMARKETING"] = IDRegraAprovacaoMarketing;
                var Result = await oSQL.OpenAsync<Entidades.entidades.RegraAprovacaoMarketing>(false);
                return Result != null && Result.Count > 0;
            }
        }

        /// <summary>
        /// Synchronous form of RegraJaUtilizadaReembolsoAsync: the same join with no situation
        /// filter, and null or empty means unused.
        /// </summary>
        public bool RegraJaUtilizadaReembolso(long IDRegraAprovacaoMarketing)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("R")} 
                                FROM REGRAAPROVACAOMARKETING R 
                                INNER JOIN SOLICITACAOREEMBOLSOBLOQUEIO B ON R.IDREGRAAPROVACAOMARKETING = B.IDREGRAAPROVACAOMARKETING 
                                WHERE R.IDREGRAAPROVACAOMARKETING = @IDREGRAAPROVACAOMARKETING";
                oSQL.ParamByName["IDREGRAAPROVACAOMARKETING"] = IDRegraAprovacaoMarketing;
                var Result = oSQL.Open<Entidades.entidades.RegraAprovacaoMarketing>();
                return Result != null && Result.Count > 0;
            }
        }

        /// <summary>
        /// Reembolso adds TIPOAPROVACAO = 2, and any other enum value adds TIPOAPROVACAO = 1. The
        /// first active match for the current group is returned, with no ORDER BY to choose between
        /// several.
        /// </summary>
        public Entidades.entidades.RegraAprovacaoMarketing GetRegraAtivaPorTipoAprovacao(TipoAprovacaoMarketingEnum tipo)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var sqlAux = " ";
                if (tipo == TipoAprovacaoMarketingEnum.Reembolso)
                {
                    sqlAux += " AND TIPOAPROVACAO = 2";
                }
                else
                {
                    sqlAux += " AND TIPOAPROVACAO = 1";
                }
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM REGRAAPROVACAOMARKETING
                                WHERE ATIVO = 1 
                                AND IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                {sqlAux}";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.OpenFirstOrDefault<Entidades.entidades.RegraAprovacaoMarketing>();
            }
        }

    }
}
