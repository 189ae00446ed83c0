/*
 * Lists the active planting types (TIPODEPLANTIO) of the current business group, with synchronous
 * and asynchronous forms running the same SQL.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class TipoDePlantioDAO : AbstractDAO<Tipodeplantio>
    {

        public TipoDePlantioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Only rows with ATIVO = 1 are returned, so a NULL ATIVO counts as inactive. The group ID
        /// from Contexto.Instance is written into the statement text, and both methods must change
        /// together.
        /// </summary>
        public List<Tipodeplantio> GetTipoDePlantio()
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB);
            oSQL.SQL = $@"SELECT  {GetStringPersistableAttributes()} 
                                FROM TIPODEPLANTIO 
                                WHERE ATIVO = 1 AND IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}";
            return oSQL.Open<Tipodeplantio>();
        }

        public async Task<List<Tipodeplantio>> GetTipoDePlantioAsync()
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB);
            
            oSQL.SQL = $@"SELECT  {GetStringPersistableAttributes()} 
                                FROM TIPODEPLANTIO 
                                WHERE ATIVO = 1 AND IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}";
            return await oSQL.OpenAsync<Tipodeplantio>();
        }
    }
}
