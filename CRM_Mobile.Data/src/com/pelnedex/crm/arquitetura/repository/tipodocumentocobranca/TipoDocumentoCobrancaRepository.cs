/*
 * Queries billing document types by id or for the current business group, in synchronous and
 * asynchronous forms, through a lazily created shared repository instance. The two find methods
 * share one query that uses -1 as a "no id" marker, while GetPorID and
 * GetTipoDocumentoCobrancaFirst return a single row or null without filtering on group. All reads
 * go through the base Select or SelectAsync with positional ? parameters.
 */
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.tipodocumentocobranca;
using com.pelnedex.crm.domain.tipodocumentocobranca;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.tipodocumentocobranca
{
    public class TipoDocumentoCobrancaRepository : Repository<TipoDocumentoCobranca>, ITipoDocumentoCobrancaRepository
    {
        private static TipoDocumentoCobrancaRepository _Instance;
        /// <summary>
        /// Created on first access and returned to every later caller.
        /// </summary>
        public static TipoDocumentoCobrancaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new TipoDocumentoCobrancaRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Leaving the argument at -1 returns every type of the group, active or not, since the
        /// query does not filter on ATIVO.
        /// </summary>
        public List<TipoDocumentoCobranca> findTipoDocumentoCobranca(long idTipoDocumentoCobranca = -1)
        {
            // The id is bound twice because each ? takes its own value in order: with 7, only id 7
            // matches; with -1, the test ? = -1 is true for all rows and only the group filter
            // applies.
            return Select<TipoDocumentoCobranca>(@"SELECT IDTIPODOCUMENTOCOBRANCA, 
                                                    CODIGO, 
                                                    DESCRICAO, 
                                                    SIGLA,
                                                    ATIVO
                                                 FROM TIPODOCUMENTOCOBRANCA 
                                                WHERE (IDTIPODOCUMENTOCOBRANCA = ? OR ? = -1)
                                                  AND IDGRUPOEMPRESARIAL = ? 
                                                ORDER BY DESCRICAO", new object[] { idTipoDocumentoCobranca, idTipoDocumentoCobranca, global::com.pelnedex.crm.arquitetura.cm.geral.MobileContext.Instance.getIdGrupoEmpresarial() });
        }

        /// <summary>
        /// Same query and parameters as findTipoDocumentoCobranca, run through SelectAsync so the
        /// caller can await it.
        /// </summary>
        public async Task<List<TipoDocumentoCobranca>> findTipoDocumentoCobrancaAsync(long idTipoDocumentoCobranca = -1)
        {
            return await SelectAsync<TipoDocumentoCobranca>(@"SELECT IDTIPODOCUMENTOCOBRANCA, 
                                                    CODIGO, 
                                                    DESCRICAO, 
                                                    SIGLA,
                                                    ATIVO
                                                 FROM TIPODOCUMENTOCOBRANCA 
                                                WHERE (IDTIPODOCUMENTOCOBRANCA = ? OR ? = -1)
                                                  AND IDGRUPOEMPRESARIAL = ? 
                                                ORDER BY DESCRICAO", new object[] { idTipoDocumentoCobranca, idTipoDocumentoCobranca, global::com.pelnedex.crm.arquitetura.cm.geral.MobileContext.Instance.getIdGrupoEmpresarial() });
        }

        /// <summary>
        /// Looks up by id alone, with no group or ATIVO filter; FirstOrDefault yields null when no
        /// row matches.
        /// </summary>
        public TipoDocumentoCobranca GetPorID(long ID)
        {
            return Select<TipoDocumentoCobranca>(@"SELECT IDTIPODOCUMENTOCOBRANCA, 
                                                    CODIGO, 
                                                    DESCRICAO, 
                                                    SIGLA,
                                                    ATIVO
                                                 FROM TIPODOCUMENTOCOBRANCA 
                                                WHERE IDTIPODOCUMENTOCOBRANCA = ?", ID)
                                             .FirstOrDefault();
        }

        /// <summary>
        /// Returns the type whose description sorts first across all groups, with LIMIT 1 keeping a
        /// single row; null when the table is empty.
        /// </summary>
        public TipoDocumentoCobranca GetTipoDocumentoCobrancaFirst()
        {
            return Select<TipoDocumentoCobranca>(@"SELECT IDTIPODOCUMENTOCOBRANCA, 
                                                    CODIGO, 
                                                    DESCRICAO, 
                                                    SIGLA,
                                                    ATIVO
                                                 FROM TIPODOCUMENTOCOBRANCA 
                                                ORDER BY DESCRICAO LIMIT 1", null)
                                             .FirstOrDefault();
        }
    }
}
