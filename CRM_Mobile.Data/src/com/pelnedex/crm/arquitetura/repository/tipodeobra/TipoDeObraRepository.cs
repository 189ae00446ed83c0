/*
 * Asynchronously lists the active work types, ordered by id, through a lazily created shared
 * repository instance.
 */
using com.pelnedex.crm.domain.obra;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.tipodeobra
{
    public class TipoDeObraRepository : Repository
    {
        private static TipoDeObraRepository _Instance;
        public static TipoDeObraRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new TipoDeObraRepository();
                }
                return _Instance;
            }
        }

        public async Task<List<TipoDeObra>> GetTipoDeObra()
        {
            // No business-group filter appears here, so rows of every group are returned; ATIVO is
            // selected although the filter fixes it at 1.
            string sql = @"SELECT T.IDTIPODEOBRA,
                                                T.DESCRICAO,
                                                T.ATIVO
                                           FROM TIPODEOBRA T 
                                          WHERE T.ATIVO = 1
                                          ORDER BY T.IDTIPODEOBRA";
            // Null is passed because the query has no placeholders.
            return await SelectAsync<TipoDeObra>(sql, null);
        }

    }
}
