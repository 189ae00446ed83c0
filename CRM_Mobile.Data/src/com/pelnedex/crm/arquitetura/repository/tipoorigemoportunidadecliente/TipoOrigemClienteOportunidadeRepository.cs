/*
 * Serves the origin types that apply to customers from a single shared repository. Callers get the
 * object through Instance and await GetTiposOrigemClienteAsync, which hands a fixed SQL query to
 * the inherited SelectAsync and returns its rows as a list.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.contracts.tipoOrigemClienteOportunidade;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.tipoorigemclienteoportunidade;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.tipoorigemoportunidadecliente
{
    public class TipoOrigemClienteOportunidadeRepository : Repository<TipoOrigemClienteOportunidade>, ITipoOrigemClienteOportunidadeRepository, IRepository<TipoOrigemClienteOportunidade>
    {
        #region Singleton
        /// <summary>
        /// Null until Instance is first read, then holds the object that later reads return.
        /// </summary>
        private static TipoOrigemClienteOportunidadeRepository _Instance;

        public static TipoOrigemClienteOportunidadeRepository Instance
        {
            get
            {
                // The object is built on first access, not when the type loads.
                if (_Instance == null)
                {
                    _Instance = new TipoOrigemClienteOportunidadeRepository();
                }
                return _Instance;
            }
        }
        #endregion

        /// <summary>
        /// Returns active origin types that apply to customers, sorted by description. A null ATIVO
        /// or CLIENTE counts as 0 and drops the row. OPORTUNIDADE is read but not filtered.
        /// </summary>
        public async Task<List<TipoOrigemClienteOportunidade>> GetTiposOrigemClienteAsync()
        {
            // The query binds no parameters, so each call returns the same filtered set, ordered
            // by DESCRICAO.
            string cmd = @"SELECT T.IDTIPOORIGEMCLIENTEOPORTUNIDADE,
                                  T.DESCRICAO,
                                  T.ATIVO,
                                  T.CLIENTE,
                                  T.OPORTUNIDADE
                            FROM TIPOORIGEMCLIENTEOPORTUNIDADE T 
                           WHERE COALESCE(T.ATIVO, 0) = 1
                             AND COALESCE(T.CLIENTE, 0) = 1
                           ORDER BY T.DESCRICAO";

            // The inherited SelectAsync runs the query and maps its rows to
            // TipoOrigemClienteOportunidade objects.
            return await SelectAsync<TipoOrigemClienteOportunidade>(cmd);
        }

    }
}
