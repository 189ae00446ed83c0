/*
 * Lists Desenvolvimento records for one idGrupoEmpresarial value, without the IRepository base.
 */
using System.Collections.Generic;
using com.pelnedex.crm.domain.desenvolvimento;

namespace com.pelnedex.crm.contracts.desenvolvimento
{
    public interface IDesenvolvimentoRepository
    {
        List<Desenvolvimento> findDesenvolvimentos(long idGrupoEmpresarial);
    }
}
