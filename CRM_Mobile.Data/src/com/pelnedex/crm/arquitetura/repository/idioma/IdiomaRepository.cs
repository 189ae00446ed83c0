/*
 * Lists active languages from IDIOMA, ordered by id, through the shared instance's async select.
 */
using com.pelnedex.crm.domain.idioma;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.idioma
{
    public class IdiomaRepository : Repository
    {
        #region Singleton
        private static IdiomaRepository _Instance;

        public static IdiomaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new IdiomaRepository();
                }
                return _Instance;
            }
        }
        #endregion
        public async Task<List<Idioma>> GetIdiomasAsync()
        {
            // Only rows with ATIVO exactly 1 are returned, so a row whose ATIVO is null is left
            // out.
            string cmd = @"SELECT I.IDIDIOMA,
                                  I.DESCRICAO,
                                  I.ATIVO
                            FROM IDIOMA I 
                           WHERE I.ATIVO = 1
                           ORDER BY I.IDIDIOMA";

            return await SelectAsync<Idioma>(cmd);
        }
    }
}
