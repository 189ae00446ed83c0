/*
 * Reads and writes OCORRENCIADEGENERATIVACULTURA rows, the crops linked to one degenerative
 * occurrence. The list methods filter on IDOCORRENCIADEGENERATIVA and select the columns from
 * GetStringPersistableAttributes; the sync and async versions run the same SQL. Salvar,
 * SalvarAsync and Excluir pass a single row to the base class's SaveChanges, SaveChangesAsync and
 * Remove.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class OcorrenciaDegenerativaCulturaDAO : AbstractDAO<OcorrenciaDegenerativaCultura>
    {
        public OcorrenciaDegenerativaCulturaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        public List<OcorrenciaDegenerativaCultura> GetListByIDOcorrenciaDegenerativa(long IDOcorrenciaDegenerativa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // An occurrence with no crop rows gives an empty list.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM OCORRENCIADEGENERATIVACULTURA
                               WHERE IDOCORRENCIADEGENERATIVA = @IDOCORRENCIADEGENERATIVA";
                oSQL.ParamByName["IDOCORRENCIADEGENERATIVA"] = IDOcorrenciaDegenerativa;
                return oSQL.Open<OcorrenciaDegenerativaCultura>();
            }
        }

        public async Task<List<OcorrenciaDegenerativaCultura>> GetListByIDOcorrenciaDegenerativaAsync(long IDOcorrenciaDegenerativa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // Same SQL as the synchronous version above, so both must be edited together.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM OCORRENCIADEGENERATIVACULTURA
                               WHERE IDOCORRENCIADEGENERATIVA = @IDOCORRENCIADEGENERATIVA";
                oSQL.ParamByName["IDOCORRENCIADEGENERATIVA"] = IDOcorrenciaDegenerativa;
                return await oSQL.OpenAsync<OcorrenciaDegenerativaCultura>();
            }
        }

        public void Salvar(OcorrenciaDegenerativaCultura OcorrenciaDegenerativaCultura)
        {
            SaveChanges(OcorrenciaDegenerativaCultura);
        }

        public async Task SalvarAsync(OcorrenciaDegenerativaCultura OcorrenciaDegenerativaCultura)
        {
            await SaveChangesAsync(OcorrenciaDegenerativaCultura);
        }

        /// <summary>
        /// Removes one crop row by its own id, not by the occurrence id.
        /// </summary>
        public void Excluir(long IDOcorrenciaDegenerativaCultura)
        {
            Remove(IDOcorrenciaDegenerativaCultura);
        }
    }
}
