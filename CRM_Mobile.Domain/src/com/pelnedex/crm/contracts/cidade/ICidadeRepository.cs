using com.pelnedex.crm.domain.cidade;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.cidade
{
    /// <summary>
    /// Contrato com o banco para a entidade cidade
    /// </summary>
    public interface ICidadeRepository : IRepository<Cidade>
    {
        List<Cidade> GetPorUF(long idUnidadeFederativa);
        List<Cidade> findCidadesUsuario();
        /// <summary>
        /// Filters cities by description for the selection list.
        /// </summary>
        List<Cidade> findCidadesSeletor(string Descricao);
    }
}
