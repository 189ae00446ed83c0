/*
 * Decides whether a request follower record differs from its stored copy, comparing the user and
 * the feedback flag.
 */
using System;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.repository.solicitacaoseguidor;
using com.pelnedex.crm.domain.solicitacaoproduto;

namespace com.pelnedex.crm.arquitetura.regras.solicitacao
{
    public class RegraSolicitacaoSeguidor
    {
        public static async Task<bool> AlterouRegistro(SolicitacaoSeguidor solicitacaoSeguidor)
        {
            // A follower with no stored record counts as new, so the result is true.
            SolicitacaoSeguidor solicitacaoSeguidorBanco = await SolicitacaoSeguidorRepository.Instance.GetSolicitacaoSeguidorAsync(solicitacaoSeguidor.IDSolicitacaoSeguidor);

            if (solicitacaoSeguidorBanco == null)
                return true;

            if (solicitacaoSeguidorBanco.IDUsuario.Equals(solicitacaoSeguidor.IDUsuario) == false)
                return true;

            // A changed feedback flag alone is enough to count the record as changed.
            if (solicitacaoSeguidorBanco.Feedback.Equals(solicitacaoSeguidor.Feedback) == false)
                return true;

            return false;
        }
    }
}
