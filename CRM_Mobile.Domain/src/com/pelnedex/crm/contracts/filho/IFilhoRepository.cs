/*
 * Lists Filho records for an idPessoaFisica value.
 */
using System.Collections.Generic;
using com.pelnedex.crm.domain.filho;

namespace com.pelnedex.crm.contracts.filho
{
    public interface IFilhoRepository
    {
        List<Filho> findFilhos(long idPessoaFisica);
    }
}
