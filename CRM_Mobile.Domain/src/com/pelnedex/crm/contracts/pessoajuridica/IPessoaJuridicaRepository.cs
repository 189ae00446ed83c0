/*
 * Declares the data-access contract for PessoaJuridica records tied to a partner id: lookup, a
 * save chosen by DCTipoOperacao that returns an int, delete, and a CNPJ existence check.
 */
using com.pelnedex.crm.domain.pessoajuridica;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.contracts.pessoajuridica
{
    public interface IPessoaJuridicaRepository : IRepository<PessoaJuridica>
    {
        PessoaJuridica findPessoaJuridica(long idParceiro);

        int InsertOrUpdatePessoaJuridica(PessoaJuridica pessoaJuridica, DCTipoOperacao operacao);

        bool deletePessoaJuridica(long idPessoaJuridica);

        bool VerificaCNPJExiste(long idParceiro, string cnpj);
    }
}
