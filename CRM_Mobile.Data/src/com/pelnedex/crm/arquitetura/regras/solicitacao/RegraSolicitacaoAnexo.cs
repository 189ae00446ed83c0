/*
 * Decides whether an attachment being edited differs from its stored copy, so a save can be
 * skipped when nothing has changed.
 */
using System;
using System.Threading.Tasks;

using com.pelnedex.crm.arquitetura.repository.solicitacaoanexo;
using com.pelnedex.crm.domain.solicitacaoanexo;


namespace com.pelnedex.crm.arquitetura.regras.solicitacao
{
    public class RegraSolicitacaoAnexo
    {
        /// <summary>
        /// Static flag for a changed image. While it is true, AlterouRegistro reports a change even
        /// when the name and note match the stored copy. This method never resets it.
        /// </summary>
        public static bool alterouBitmap = false;

        public static async Task<bool> AlterouRegistro(SolicitacaoAnexo solicitacaoAnexo)
        {
            // A missing stored copy means the attachment is new and counts as changed.
            SolicitacaoAnexo solicitacaoAnexoBanco = await SolicitacaoAnexoRepository.Instance.GetSolicitacaoAnexoAsync(solicitacaoAnexo.IDSolicitacaoAnexo);

            if (solicitacaoAnexoBanco == null)
                return true;

            // Null and empty text count as equal, so clearing a field that was stored as null is
            // not a change.
            if ((solicitacaoAnexoBanco.AnexoNome ?? string.Empty).Equals(solicitacaoAnexo.AnexoNome ?? string.Empty) == false)
                return true;

            if ((solicitacaoAnexoBanco.Observacao ?? string.Empty).Equals(solicitacaoAnexo.Observacao ?? string.Empty) == false)
                return true;

            if (alterouBitmap == true)
                return true;
            else
                alterouBitmap = false;

            return false;
        }
    }
}
