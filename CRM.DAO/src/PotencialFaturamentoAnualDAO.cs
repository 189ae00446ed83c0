/*
 * Reads POTENCIALFATURAMENTOANUAL rows through the AbstractDAO base: a generic lookup by key, plus
 * a description search that can be limited to records whose validity period covers today.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PotencialFaturamentoAnualDAO : AbstractDAO<PotencialFaturamentoAnual>
    {
        public PotencialFaturamentoAnualDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Passes IDFaixaDescontoSegmentacao to the base class's key lookup.
        /// </summary>
        public PotencialFaturamentoAnual Get(long IDFaixaDescontoSegmentacao)
        {
            return this.GetGeneric(IDFaixaDescontoSegmentacao);
        }
        
        /// <summary>
        /// Descricao is matched as a case-insensitive substring with ILIKE. A null Descricao
        /// concatenates as empty, giving "%%", which matches every non-null description.
        /// </summary>
        public List<PotencialFaturamentoAnual> GetList(string Descricao, bool ativos = true)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@" SELECT " + GetStringPersistableAttributes() + " FROM POTENCIALFATURAMENTOANUAL WHERE DESCRICAO ILIKE @DESCRICAO";
                oSQL.ParamByName["DESCRICAO"] = "%" + Descricao + "%";

                // A null FIMVIGENCIA is treated as open-ended through COALESCE. For example, a
                // record starting last month with no end date counts as active today.
                if (ativos)
                {
                    oSQL.SQL += $@" AND CURRENT_DATE BETWEEN INICIOVIGENCIA AND COALESCE(FIMVIGENCIA, CURRENT_DATE)";
                }

                return oSQL.Open<PotencialFaturamentoAnual>();
            }
        }
    }
}
