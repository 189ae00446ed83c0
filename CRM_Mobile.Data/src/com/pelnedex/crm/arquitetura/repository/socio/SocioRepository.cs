/*
 * Reads partner records linked through the SOCIO table, in either direction, from the local store.
 * Both methods embed the id into the SQL text, run the query through SelectAsync and sort the rows
 * by nomesocio in memory. Partners marked ELIMINADO are left out, and a NULL ATIVO counts as
 * active. A failed query is reported through DCUtils.EnviaInsights together with its SQL, and the
 * method then returns null instead of throwing.
 */
using System;
using System.Collections.Generic;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.socio;
using com.pelnedex.crm.domain.socio;
using System.Linq;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.socio
{
    public class SocioRepository : Repository<Socio>, ISocioRepository
    {
        static SocioRepository _Instance;

        public static SocioRepository Instance
        {
            get
            {
                // Created on the first read and reused afterwards.
                if (_Instance == null) _Instance = new SocioRepository();
                return _Instance;
            }
        }

        /// <summary>
        /// Returns the partners referenced by IDPARCEIROSOCIO in the SOCIO rows whose IDSOCIO
        /// equals idSocio.
        /// </summary>
        public async Task<List<Socio>> findParceiroSocioAsync(long idSocio)
        {
            List<object> args = new List<object>() { MobileContext.Instance.getIdFilial() };

            List<Socio> resultado = null;
            string sql = string.Empty;

            try
            {
                // The filters sit in the join's ON clause; for an inner join this keeps the same
                // rows a WHERE clause would.
                sql = string.Format(
                    @"SELECT DISTINCT P.IDPARCEIRO, 
                                             P.NOME AS NOMESOCIO, 
                                             P.DESCRICAO, 
                                             S.IDSOCIO
			                          FROM PARCEIRO P 
                                      INNER JOIN SOCIO S ON S.IDPARCEIROSOCIO = P.IDPARCEIRO
                                      AND COALESCE(P.ATIVO, 1) = 1 AND COALESCE(P.ELIMINADO, 0) = 0
                                      AND S.IDSOCIO = {0}", idSocio);
                resultado = await SelectAsync<Socio>(sql, args.ToArray(), null);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "findParceirosDoUsuarioEUsuarioSuperior", sql);
            }

            // resultado stays null when the query threw, so the caller gets null rather than an
            // empty list.
            if (resultado == null) return null;
            return resultado.OrderBy(o => o.nomesocio).ToList();
        }

        /// <summary>
        /// Returns the partners recorded as IDPARCEIROSOCIO in the SOCIO rows that belong to
        /// idParceiro.
        /// </summary>
        public async Task<List<Socio>> findSocioDoParceiroAsync(long idParceiro)
        {
            List<object> args = new List<object>() { MobileContext.Instance.getIdFilial() };

            List<Socio> resultado = null;
            string sql = string.Empty;

            try
            {
                sql = string.Format(
                    @"SELECT DISTINCT P.IDPARCEIRO,
                                             P.NOME AS NOMESOCIO, 
                                             P.DESCRICAO, 
                                             S.IDSOCIO
			                          FROM PARCEIRO P 
                                        INNER JOIN SOCIO S ON S.IDPARCEIROSOCIO = P.IDPARCEIRO
                                      WHERE COALESCE(P.ATIVO, 1) = 1 AND COALESCE(P.ELIMINADO, 0) = 0
                                        AND S.IDPARCEIRO = {0}", idParceiro);
                resultado = await SelectAsync<Socio>(sql, args.ToArray(), null);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "findParceirosDoUsuarioEUsuarioSuperior", sql);
            }

            if (resultado == null) return null;
            return resultado.OrderBy(o => o.nomesocio).ToList();
        }
    }
}
