/*
 * Fetches one ExcecaoDeDespesa by a user id and a despesa id, with an optional DateTime.
 */
using System;
using com.pelnedex.crm.domain.excecaodespesa;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.contracts.excecaodespesa
{
    public interface IExcecaoDeDespesaRepository : IRepository<ExcecaoDeDespesa>
    {
        ExcecaoDeDespesa GetPorIDUsuarioEDespesa(long iDUsuario, long IDDespesa, DateTime? data);
    }
}
