/*
 * Reads Despesa rows in four ways: by id through the base GetGeneric, by the current business
 * group with an optional description filter, those referenced by DESPESAVIAGEM, and the active
 * ones. Column lists come from GetStringPersistableAttributes, with the D alias wherever the query
 * uses it.
 */
namespace CRM.DAO.dao
{
    using CRM.DAO.interfaces;
    using CRM.Entidades.entidades;
    using System.Collections.Generic;
    public class DespesaDAO : AbstractDAO<Despesa>
    {
        #region ............. Construtor de Classes ...................

        public DespesaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) :
           base(TransactionDB, Controller)
        {
        }

        #endregion

        public Despesa Get(long IDDespesa)
        {
            return GetGeneric(IDDespesa);
        }

        /// <summary>
        /// Always limited to Contexto.Instance.IDGrupoEmpresarial. A null or empty descricao skips
        /// the text filter; otherwise it matches as an upper-cased substring, so "hot" becomes
        /// "%HOT%". Results are ordered by DESCRICAO.
        /// </summary>
        public List<Despesa> GetListDepesaPorGrupo(string descricao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM DESPESA 
                               WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                if (!string.IsNullOrEmpty(descricao))
                {
                    oSQL.SQL += " AND UPPER(DESPESA.DESCRICAO) LIKE @DESCRICAO";
                    oSQL.ParamByName["DESCRICAO"] = "%" + descricao.ToUpper() + "%";
                }

                oSQL.SQL += " ORDER BY DESCRICAO";

                return oSQL.Open<Despesa>();
            }
        }

        /// <summary>
        /// DISTINCT collapses the repeats that the join produces when one expense has several
        /// DESPESAVIAGEM rows.
        /// </summary>
        public List<Despesa> GetDespesasViagem()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT DISTINCT " + this.GetStringPersistableAttributes("D") + @"
                                FROM DESPESA D
                               INNER JOIN DESPESAVIAGEM DV ON DV.IDDESPESA = D.IDDESPESA";

                return oSQL.Open<Despesa>();
            }
        }

        /// <summary>
        /// Unlike GetListDepesaPorGrupo, this query has no business-group filter and no ordering.
        /// </summary>
        public List<Despesa> GetListAtivas()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT DISTINCT " + this.GetStringPersistableAttributes("D") + @"
                                FROM DESPESA D
                               WHERE D.ATIVO = 1";

                return oSQL.Open<Despesa>();
            }
        }
    }
}
