/*
 * Extends IRepository for ItemQuestionarioPosVenda with two lookups: one item by its own ID, and
 * the list of items keyed by an idQuestionarioPosVenda.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.itemquestionarioposvenda;
using com.pelnedex.crm.contracts;
using System.Collections.Generic;

namespace CRM_Mobile.Domain.com.pelnedex.cm.contracts.itemquestionarioposvenda
{
    public interface IItemQuestionarioPosVendaRepository : IRepository<ItemQuestionarioPosVenda>
    {
        ItemQuestionarioPosVenda findItemQuestionarioPosVenda(long idItemQuestionarioPosVenda);
        List<ItemQuestionarioPosVenda> findItensQuestionarioPosVenda(long idQuestionarioPosVenda);
    }
}
