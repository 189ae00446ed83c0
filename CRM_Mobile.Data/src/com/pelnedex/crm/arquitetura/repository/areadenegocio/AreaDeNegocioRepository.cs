/*
 * Reads business areas from AREADENEGOCIO: one by id, all active ones, or the active ones linked
 * to a user with an optional description filter. Everywhere a null ATIVO counts as active through
 * COALESCE(ATIVO, 1), and callers reach the shared repository through Instance.
 */
using com.pelnedex.crm.domain.usuario;
using System;
using System.Collections.Generic; 
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.areadenegocio;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.arquitetura.repository.areadenegocio
{
    public partial class AreaDeNegocioRepository : Repository<AreaDeNegocio>, IRepository<AreaDeNegocio>
    {
        private static AreaDeNegocioRepository _Instance;

        /// <summary>
        /// Built on first access and reused after that.
        /// </summary>
        public static AreaDeNegocioRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new AreaDeNegocioRepository();
                }
                return _Instance;
            }
        }

        public AreaDeNegocio GetPorID(long ID)
        {
            // There is no active filter here, so an inactive area is still found by id. The
            // description comes back uppercased, and the result is null when no row matches.
            return Select<AreaDeNegocio>(@"SELECT IDAREADENEGOCIO AS IDAREADENEGOCIO,  
                                                   UPPER(DESCRICAO) AS DESCRICAO, 
                                                   CODIGO AS CODIGO,
                                                   COALESCE(ATIVO, 1) AS ATIVO 
                                              FROM AREADENEGOCIO 
                                             WHERE IDAREADENEGOCIO = ?", ID).FirstOrDefault();
        }

        public List<AreaDeNegocio> Select()
        {
            // Returns active areas only, with descriptions uppercased.
            return Select<AreaDeNegocio>(@"SELECT IDAREADENEGOCIO AS IDAREADENEGOCIO,  
                                                   UPPER(DESCRICAO) AS DESCRICAO, 
                                                   CODIGO AS CODIGO,
                                                   COALESCE(ATIVO, 1) AS ATIVO 
                                              FROM AREADENEGOCIO 
                                             WHERE COALESCE(ATIVO, 1) = 1 
                                             ORDER BY DESCRICAO");
        } 

        public async Task<List<AreaDeNegocio>> GetAreaNegocioAsync(long? IDUsuario = null)
        {
            // Returns active areas sorted by description, with DESCRICAO as stored rather than
            // uppercased and without the CODIGO column.
            String sql = @"SELECT A.IDAREADENEGOCIO AS IDAREADENEGOCIO,
                                   A.DESCRICAO AS DESCRICAO,
                                   COALESCE(A.ATIVO, 1) AS ATIVO 
                             FROM AREADENEGOCIO A
                              WHERE COALESCE(A.ATIVO, 1) = 1
                             ORDER BY DESCRICAO";
            return await SelectAsync<AreaDeNegocio>(sql); 
        }

        public List<AreaDeNegocio> GetAreaNegocioPorDescricao(long? IDUsuario)
        {
            // An empty description switches the text filter off, so this returns every active area
            // linked to the user.
            return GetAreaNegocioPorDescricao(IDUsuario, string.Empty);
        }

        public List<AreaDeNegocio> GetAreaNegocioPorDescricao(long? IDUsuario, string Descricao)
        {
            // Uppercasing matches the UPPER(DESCRICAO) comparison, and doubling single quotes
            // keeps the text inside the SQL string literal, e.g. "d'agua" becomes "D''AGUA".
            String descricao = Descricao.ToUpper().Replace("'", "''");
            // The text is inserted twice: once into LIKE '%...%' and once into the comparison with
            // '', which is true only for an empty filter. So "mec" matches any description
            // containing MEC, and "" matches all.
            return Select<AreaDeNegocio>(
                String.Format(@"SELECT UA.IDUSUARIOAREADENEGOCIO AS IDUSUARIOAREADENEGOCIO,
                                         A.IDAREADENEGOCIO AS IDAREADENEGOCIO,
                                         A.DESCRICAO AS DESCRICAO,
                                         COALESCE(A.ATIVO, 1) AS ATIVO 
                                   FROM AREADENEGOCIO A
                                  INNER JOIN USUARIOAREADENEGOCIO UA ON UA.IDAREADENEGOCIO = A.IDAREADENEGOCIO
                                         AND UA.IDUSUARIO = {0} AND COALESCE(A.ATIVO, 1) = 1 AND 
                                         (UPPER(DESCRICAO) LIKE '%{1}%' OR '{2}' = '')
                                  ORDER BY DESCRICAO", IDUsuario, descricao, descricao));
        }
    }
}
