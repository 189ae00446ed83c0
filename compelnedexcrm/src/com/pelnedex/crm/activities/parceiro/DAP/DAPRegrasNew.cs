/*
 * Persists a partner's DAP list through one DAPBO instance: entries flagged Excluido are deleted
 * by IdDAP, all others are saved under the given partner; a null list does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.parceiro.DAP
{
    using DAP = global::CRM.Entidades.entidades.DAP;

    public class DAPRegrasNew
    {
        public void SalvarDAPBanco(List<DAP> _Daps, long IdParceiro)
        {
            DAPBO DAPBO = new DAPBO();
            if (_Daps != null)
            {
                // Deletions run before any save.
                _Daps.Where(x => x.Excluido).ToList().ForEach(x => DAPBO.Excluir(x.IdDAP));
                _Daps.Where(x => !x.Excluido).ToList().ForEach(x =>
                {
                    // Overwrites whatever partner id the entry carried.
                    x.IdParceiro = IdParceiro;
                    DAPBO.Salvar(x);
                });
            }
        }
    }
}
