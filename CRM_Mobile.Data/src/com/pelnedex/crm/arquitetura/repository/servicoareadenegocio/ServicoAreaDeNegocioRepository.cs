/*
 * Lists the active services offered in one business area, joined from SERVICOAREADENEGOCIO to
 * SERVICO to pick up each service's description and active flag. It uses the same singleton
 * pattern as the other repositories.
 */
using CRM_Mobile.Domain;
using com.pelnedex.crm.domain.servicoapelvelin;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.servicoareadenegocio
{
    public class ServicoAreaDeNegocioRepository : Repository
    {
        static ServicoAreaDeNegocioRepository _Instance = null;
        public static ServicoAreaDeNegocioRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new ServicoAreaDeNegocioRepository();

                return _Instance;
            }
        }

        public async Task<List<ServicoAreaDeNegocio>> GetServicosAreaDeNegocioAsync(long IDAreaDeNegocio)
        {
            
                // COALESCE(S.ATIVO,1) = 1 treats a NULL flag as active, so only an explicit non-1
                // value excludes a service. The area id is a long written directly into the SQL.
                // Rows come back sorted by the service description.
                var query = $@"SELECT SAN.IDSERVICOAREADENEGOCIO AS IDSERVICOAREADENEGOCIO,
                                   SAN.IDSERVICO AS IDSERVICO,
                                   SAN.IDAREADENEGOCIO AS IDAREADENEGOCIO,
                                   S.DESCRICAO AS DESCRICAO,
                                   S.ATIVO AS ATIVO
                               FROM SERVICOAREADENEGOCIO SAN
                               INNER JOIN SERVICO S ON (S.IDSERVICO = SAN.IDSERVICO)
                               WHERE SAN.IDAREADENEGOCIO = {IDAreaDeNegocio}
                                     AND COALESCE(S.ATIVO,1) = 1
                               ORDER BY DESCRICAO";

            return await SelectAsync<ServicoAreaDeNegocio>(query, null);
        }
    }
}
