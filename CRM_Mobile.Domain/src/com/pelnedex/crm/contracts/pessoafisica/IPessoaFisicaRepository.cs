/*
 * Declares the data-access contract for PessoaFisica records tied to a partner id: lookup, a save
 * chosen by DCTipoOperacao that returns a decimal, delete, and a CPF existence check.
 */
using com.pelnedex.crm.domain.pessoafisica;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.contracts.pessoafisica
{
    public interface IPessoaFisicaRepository : IRepository<PessoaFisica>
    {
        PessoaFisica findPessoaFisica(long idParceiro);

        decimal InsertOrUpdatePessoaFisica(PessoaFisica pessoaFisica, DCTipoOperacao operacao);

        bool deletePessoaFisica(long idPessoaFisica);

        bool VerificaCPFExiste(long idParceiro, string cpf);
    }
}
