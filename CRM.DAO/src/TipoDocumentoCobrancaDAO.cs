using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;
using Contexto = CRM.DAO.Contexto;

namespace CRM.DAO.dao
{
    /// <summary>
    /// DAO for Tipodocumentocobranca. Single-record reads use the generic base lookups.
    /// </summary>
    public class TipoDocumentoCobrancaDAO : AbstractDAO<Tipodocumentocobranca>
    {
        public TipoDocumentoCobrancaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Retorna o objeto Tipodocumentocobranca
        /// </summary>
        /// <param name="IDTipoDocumentoCobranca">Identificador da Tipodocumentocobranca</param>
        /// <returns>Retorna a Tipodocumentocobranca</returns>
        public Tipodocumentocobranca Get(long IDTipoDocumentoCobranca)
        {
            return GetGeneric(IDTipoDocumentoCobranca);
        }

        /// <summary>
        /// Retorna o objeto Tipodocumentocobranca
        /// </summary>
        /// <param name="IDTipoDocumentoCobranca">Identificador da Tipodocumentocobranca</param>
        /// <returns>Retorna a Tipodocumentocobranca</returns>
        public async Task<Tipodocumentocobranca> GetAsync(long IDTipoDocumentoCobranca)
        {
            return await GetGenericAsync(IDTipoDocumentoCobranca);
        }

        /// <summary>
        /// Retorna lista de Tipodocumentocobranca
        /// </summary>
        /// <param name="Descricao">Descrição do TipoDocumento de Cobrança</param>
        /// <returns>Lista de Tipodocumentocobranca filtrada pela Descricao</returns>
        public List<Tipodocumentocobranca> GetTipoDocumentoCobrancaPorDescricao(string Descricao = "")
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // COALESCE treats a NULL ATIVO as active, so rows without the flag set are still
                // listed. Results are limited to the business group held in Contexto.Instance.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
                                  FROM TIPODOCUMENTOCOBRANCA 
                                 WHERE (UPPER(DESCRICAO) LIKE @DESCRICAO) 
                                   AND COALESCE(ATIVO, 1) = 1
                                   AND IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                 ORDER BY DESCRICAO";
                // Descricao must not be null, because ToUpper is called on it. It is uppercased
                // and wrapped in %: "boleto" becomes "%BOLETO%", and the default empty string
                // gives "%%", which matches every description.
                oSQL.ParamByName["DESCRICAO"] = "%" + Descricao.ToUpper() + "%";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<Tipodocumentocobranca>();
            }
        }
    }
}
