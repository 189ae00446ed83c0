using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for SETORLEAD rows, the sectors a lead can be in.
    /// </summary>
    public class SetorLeadDAO : AbstractDAO<SetorLead>
    {
        public SetorLeadDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public SetorLead Get(long IDSetorLead)
        {
            return GetGeneric(IDSetorLead);
        }

        /// <summary>The sectors of the current business group (and those of no group), by description.</summary>
        public List<SetorLead> GetAll()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                               FROM SETORLEAD
                              WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL OR IDGRUPOEMPRESARIAL IS NULL
                              ORDER BY DESCRICAO";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<SetorLead>();
            }
        }
    }
}
