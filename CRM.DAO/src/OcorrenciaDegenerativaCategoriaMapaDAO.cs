/*
 * Reads and writes OCORRENCIADEGENERATIVACATEGORIAMAPA rows belonging to one degenerative
 * occurrence. The list methods filter on IDOCORRENCIADEGENERATIVA and select the columns from
 * GetStringPersistableAttributes; the sync and async versions run the same SQL. Salvar,
 * SalvarAsync and Excluir hand a single row to the base class's SaveChanges, SaveChangesAsync and
 * Remove. No method here touches the parent occurrence row.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class OcorrenciaDegenerativaCategoriaMapaDAO : AbstractDAO<OcorrenciaDegenerativaCategoriaMapa>
    {
        public OcorrenciaDegenerativaCategoriaMapaDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        public List<OcorrenciaDegenerativaCategoriaMapa> GetListByIDOcorrenciaDegenerativa(long IDOcorrenciaDegenerativa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // An occurrence with no category rows gives an empty list.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM OCORRENCIADEGENERATIVACATEGORIAMAPA
                               WHERE IDOCORRENCIADEGENERATIVA = @IDOCORRENCIADEGENERATIVA";
                oSQL.ParamByName["IDOCORRENCIADEGENERATIVA"] = IDOcorrenciaDegenerativa;
                return oSQL.Open<OcorrenciaDegenerativaCategoriaMapa>();
            }
        }

        public async Task<List<OcorrenciaDegenerativaCategoriaMapa>> GetListByIDOcorrenciaDegenerativaAsync(long IDOcorrenciaDegenerativa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // Same SQL as the synchronous version above, so both must be edited together.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM OCORRENCIADEGENERATIVACATEGORIAMAPA
                               WHERE IDOCORRENCIADEGENERATIVA = @IDOCORRENCIADEGENERATIVA";
                oSQL.ParamByName["IDOCORRENCIADEGENERATIVA"] = IDOcorrenciaDegenerativa;
                return await oSQL.OpenAsync<OcorrenciaDegenerativaCategoriaMapa>();
            }
        }

        public void Salvar(OcorrenciaDegenerativaCategoriaMapa OcorrenciaDegenerativaCategoriaMapa)
        {
            SaveChanges(OcorrenciaDegenerativaCategoriaMapa);
        }

        public async Task SalvarAsync(OcorrenciaDegenerativaCategoriaMapa OcorrenciaDegenerativaCategoriaMapa)
        {
            await SaveChangesAsync(OcorrenciaDegenerativaCategoriaMapa);
        }

        /// <summary>
        /// Removes one category row by its own id, not by the occurrence id.
        /// </summary>
        public void Excluir(long IDOcorrenciaDegenerativaCategoriaMapa)
        {
            Remove(IDOcorrenciaDegenerativaCategoriaMapa);
        }
    }
}
