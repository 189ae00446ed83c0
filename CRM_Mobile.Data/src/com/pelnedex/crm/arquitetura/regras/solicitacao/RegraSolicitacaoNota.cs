/*
 * Decides whether a note being edited differs from its stored copy, comparing only its user and
 * its text.
 */
using System;
using System.Threading.Tasks;

using com.pelnedex.crm.arquitetura.repository.solicitacaonota;
using com.pelnedex.crm.domain.solicitacaonota;


namespace com.pelnedex.crm.arquitetura.regras.solicitacao
{
    public class RegraSolicitacaoNota
    {
        public static async Task<bool> AlterouRegistro(SolicitacaoNota solicitacaoNota)
        {
            // If no stored note is found for this ID, the note counts as new and changed.
            SolicitacaoNota solicitacaoNotaBanco = await SolicitacaoNotaRepository.Instance.GetSolicitacaoNotaAsync(solicitacaoNota.IDSolicitacaoNota);

            if (solicitacaoNotaBanco == null)
                return true;

            if (solicitacaoNotaBanco.IDUsuario.Equals(solicitacaoNota.IDUsuario) == false)
                return true;

            // Null and empty descriptions count as equal.
            if ((solicitacaoNotaBanco.Descricao ?? string.Empty).Equals(solicitacaoNota.Descricao ?? string.Empty) == false)
                return true;

            return false;
        }
    }
}
