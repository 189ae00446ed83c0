/*
 * Extends IRepository for Aniversariante with two search overloads and an async count.
 */
using com.pelnedex.crm.domain.aniversariantes;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.contracts.aniversariantes
{
    /// <summary>
    /// Contrato com o banco para a entidade aniversariantes
    /// </summary>
    public interface IAniversariantesRepository : IRepository<Aniversariante>
    {
        List<Aniversariante> findParceirosAniversariantes(DateTime? dataInicio, DateTime? dataFim, long? idParceiro, int tipoAniversariante, int startRowIndex = 0, int maximumRows = 50, bool exibirContato = false);
        /// <summary>
        /// With no argument, nome defaults to null. The other overload needs at least four
        /// arguments, so a zero-argument call binds here.
        /// </summary>
        List<Aniversariante> findParceirosAniversariantes(string nome = null);
        Task<int> countParceirosAniversariantesAsync();        
    }
}
