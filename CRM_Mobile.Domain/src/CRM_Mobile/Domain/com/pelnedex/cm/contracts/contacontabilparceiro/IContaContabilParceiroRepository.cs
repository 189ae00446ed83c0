/*
 * Extends IRepository for ContaContabilParceiro with a list query keyed by idParceiro and a delete
 * keyed by record ID that returns a bool.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.contaContabilParceiro;
using com.pelnedex.crm.contracts;
using System.Collections.Generic;

namespace CRM_Mobile.Domain.com.pelnedex.cm.contracts.contacontabilparceiro
{
    public interface IContaContabilParceiroRepository : IRepository<ContaContabilParceiro>
    {
        List<ContaContabilParceiro> FindContaContabilParceiro(long idParceiro);
        bool DeleteContaContabilParceiro(long idContaContabilParceiro);
    }
}
