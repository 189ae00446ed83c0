/*
 * Reads business groups from GRUPOEMPRESARIAL by key, by a list of keys, by text in the
 * description, or through the companies of one or more branches. Each method opens a query from
 * Contexto.Util bound to the DAO's TransactionDB and disposes it afterwards. Get and GetAsync
 * share PreparaSQLGet, so both send the same SQL. Some queries name the five columns
 * IDGRUPOEMPRESARIAL, CODIGO, DESCRICAO, IDADMINISTRADOR and CHAVEERP directly, while others use
 * GetStringPersistableAttributes, so a change to the entity's columns touches both kinds.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class GrupoEmpresarialDAO : AbstractDAO<GrupoEmpresarial>
    {
        public GrupoEmpresarialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { 
        }
        /// <summary>
        /// Returns the group with this key, or whatever OpenFirstOrDefault gives when no row
        /// matches.
        /// </summary>
        public GrupoEmpresarial Get(long IDGrupoEmpresarial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(IDGrupoEmpresarial, oSQL);
                return oSQL.OpenFirstOrDefault<GrupoEmpresarial>();
            }
        }

        /// <summary>
        /// The IDs are joined with commas into the IN list: [3, 7] becomes IN(3,7), and an empty
        /// list leaves nothing inside the brackets.
        /// </summary>
        public List<GrupoEmpresarial> GetListByListIDGrupoEmpresarial(List<long> ListIDGrupoEmpresarial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT IDGRUPOEMPRESARIAL,
                                 CODIGO,
                                 DESCRICAO,
                                 IDADMINISTRADOR,
                                 CHAVEERP
                            FROM GRUPOEMPRESARIAL
                            WHERE IDGRUPOEMPRESARIAL IN(" + string.Join(",", ListIDGrupoEmpresarial) + ")";
                return oSQL.Open<GrupoEmpresarial>();
            }
        }

        public async Task<GrupoEmpresarial> GetAsync(long IDGrupoEmpresarial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(IDGrupoEmpresarial, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<GrupoEmpresarial>();
            }
        }

        /// <summary>
        /// WHERE 1 = 1 lets every condition start with AND. Here only the key filter follows, and
        /// it is bound as a parameter.
        /// </summary>
        private void PreparaSQLGet(long IDGrupoEmpresarial, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT IDGRUPOEMPRESARIAL,
                                 CODIGO,
                                 DESCRICAO,
                                 IDADMINISTRADOR,
                                 CHAVEERP
                            FROM GRUPOEMPRESARIAL
                            WHERE 1 = 1 
                              AND IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
        }

        /// <summary>
        /// With no ID every group is returned. With an ID, the AND clause and its parameter are
        /// added together.
        /// </summary>
        public List<GrupoEmpresarial> GetListaGrupoEmpresarial(long? IDGrupoEmpresarial = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = string.Format(@"SELECT IDGRUPOEMPRESARIAL,
                                                   CODIGO,
                                                   DESCRICAO,
                                                   IDADMINISTRADOR,
                                                   CHAVEERP
                                              FROM GRUPOEMPRESARIAL
                                              WHERE 1 = 1 ");
                if (IDGrupoEmpresarial.HasValue)
                {
                    oSQL.SQL += " AND IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL ";
                    oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial.Value;
                }

                return oSQL.Open<GrupoEmpresarial>();
            }
        }

        /// <summary>
        /// Runs a case-insensitive substring search on DESCRICAO and sorts by description. q is
        /// wrapped in % signs, so the default empty q matches every row with a non-null
        /// description. Any % or _ inside q also acts as a wildcard.
        /// </summary>
        public List<GrupoEmpresarial> GetListaGrupoEmpresarialPorDescricao(string q = "")
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = string.Format(@"SELECT " + GetStringPersistableAttributes() + @"
                                                 FROM GRUPOEMPRESARIAL 
                                                WHERE (UPPER(DESCRICAO) ILIKE UPPER(@DESCRICAO)) ORDER BY DESCRICAO");
                oSQL.ParamByName["DESCRICAO"] = "%" + q + "%";
                return oSQL.Open<GrupoEmpresarial>();
            }
        }

        /// <summary>
        /// Same optional key filter as GetListaGrupoEmpresarial, run through OpenAsync.
        /// </summary>
        public async Task<List<GrupoEmpresarial>> GetListaGrupoEmpresarialAsync(long? IDGrupoEmpresarial = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = string.Format(@"SELECT IDGRUPOEMPRESARIAL,
                                                   CODIGO,
                                                   DESCRICAO,
                                                   IDADMINISTRADOR,
                                                   CHAVEERP
                                              FROM GRUPOEMPRESARIAL
                                              WHERE 1 = 1 ");
                if (IDGrupoEmpresarial.HasValue)
                {
                    oSQL.SQL += " AND IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL ";
                    oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial.Value;
                }

                return await oSQL.OpenAsync<GrupoEmpresarial>();
            }
        }

        /// <summary>
        /// Finds the group of the company whose IDPARCEIRO equals the branch's IDPARCEIRO; the
        /// branch filter sits in the join condition. FirstOrDefault keeps the first row if several
        /// groups match, and an unknown branch gives the default.
        /// </summary>
        public GrupoEmpresarial GetGrupoPorIDFilial(long IDFilial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @" SELECT  DISTINCT " + this.GetStringPersistableAttributes("GE") + @"
                                   FROM GRUPOEMPRESARIAL GE
                                  INNER JOIN FILIAL F on F.IDFILIAL = @IDFILIAL
                                  INNER JOIN EMPRESA E ON E.IDPARCEIRO = F.IDPARCEIRO AND E.IDGRUPOEMPRESARIAL = GE.IDGRUPOEMPRESARIAL";
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                return oSQL.Open<GrupoEmpresarial>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Uses the same join as GetGrupoPorIDFilial for many branches, with the branch IDs written
        /// into the IN list. Branches that share a group give that group once, because of DISTINCT.
        /// </summary>
        public List<GrupoEmpresarial> GetListByListIDFilial(List<long> ListIDFilial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT  DISTINCT " + this.GetStringPersistableAttributes("GE") + @"
                                  FROM GRUPOEMPRESARIAL GE
                                  INNER JOIN FILIAL F ON F.IDFILIAL IN(" + string.Join(",", ListIDFilial) + @")
                                  INNER JOIN EMPRESA E ON E.IDPARCEIRO = F.IDPARCEIRO AND E.IDGRUPOEMPRESARIAL = GE.IDGRUPOEMPRESARIAL";

                return oSQL.Open<GrupoEmpresarial>();
            }
        }
    }
}
