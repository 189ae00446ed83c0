using com.pelnedex.crm.domain.contato;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.contracts.contato
{
    /// <summary>
    /// Contrato com o banco para a entidade contato
    /// </summary>
    public interface IContatoRepository : IRepository<Contato>
    {
        List<Contato> findContatos(long idParceiro);
        Contato findContato(long idContato);

        /// <summary>
        /// Contacts offered when registering an opportunity.
        /// </summary>
        Task<List<Contato>> findContatos_CadastroOportunidadeAsync(long idParceiro);
    }
}
