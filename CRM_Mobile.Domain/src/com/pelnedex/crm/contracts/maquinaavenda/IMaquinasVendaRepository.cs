/*
 * Lists Produto records: a synchronous call with no arguments, and a Task-based call filtered by a
 * string of group ids.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.contracts.maquinaavenda
{
    public interface IMaquinasVendaRepository
    {
        List<com.pelnedex.crm.domain.produto.Produto> GetProdutosDisponiveisVendaFiltro();

        Task<List<com.pelnedex.crm.domain.produto.Produto>> GetProdutosDisponivelVenda(string idsGrupo);
    }
}
