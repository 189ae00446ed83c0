/*
 * Looks up the active stages (ESTAGIO) of a business group that belong to the crop of a given
 * season by joining each stage to SAFRA on IDCULTURA. The results are sorted by abbreviation, then
 * description, through one lazily created shared instance.
 */
using com.pelnedex.crm.contracts.estadio;
using com.pelnedex.crm.domain.estadio;
using System;
using System.Collections.Generic;


namespace com.pelnedex.crm.arquitetura.repository.estadio
{
    public class EstadioRepository : Repository, IEstadioRepository
    {
        private static EstadioRepository _Instance;

        public static EstadioRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new EstadioRepository();
                }

                return _Instance;
            }
        }

        public List<Estadio> findEstadios(long idGrupoEmpresarial, long idSafra)
        {
            // Placeholder order is group, then season, then 1 for ESTAGIO.ATIVO.
            object[] parameter = new Object[] { idGrupoEmpresarial, idSafra, 1 };
            return Select<Estadio>(@"SELECT IDESTAGIO, SIGLA, ESTAGIO.DESCRICAO
										FROM ESTAGIO
                                		INNER JOIN SAFRA ON (ESTAGIO.IDCULTURA = SAFRA.IDCULTURA)
										WHERE ESTAGIO.IDGRUPOEMPRESARIAL = ? AND IDSAFRA = ? AND ESTAGIO.ATIVO = ?", parameter, " ORDER BY ESTAGIO.SIGLA, ESTAGIO.DESCRICAO");
        }

    }
}
