/*
 * Decides whether a note attachment being edited differs from its stored copy, using its name, its
 * note text and a static flag for a replaced image.
 */
using System;
using System.Threading.Tasks;

using com.pelnedex.crm.arquitetura.repository.solicitacaonotaanexo;
using com.pelnedex.crm.domain.solicitacaonota;


namespace com.pelnedex.crm.arquitetura.regras.solicitacao
{
    public class RegraSolicitacaoNotaAnexo
    {
        /// <summary>
        /// Static flag for a changed image. When it is true, every note attachment checked is
        /// reported as changed, and this method does not clear it.
        /// </summary>
        public static bool alterouBitmap = false;

        public static async Task<bool> AlterouRegistro(SolicitacaoNotaAnexo solicitacaoNotaAnexo)
        {
            // A missing stored copy means the attachment is new, so it counts as changed.
            SolicitacaoNotaAnexo solicitacaoNotaAnexoBanco = await SolicitacaoNotaAnexoRepository.Instance.GetSolicitacaoNotaAnexoAsync(solicitacaoNotaAnexo.IDSolicitacaoNotaAnexo);

            if (solicitacaoNotaAnexoBanco == null)
                return true;

            // Null and empty text count as equal in both comparisons.
            if ((solicitacaoNotaAnexoBanco.AnexoNome ?? string.Empty).Equals(solicitacaoNotaAnexo.AnexoNome ?? string.Empty) == false)
                return true;

            if ((solicitacaoNotaAnexoBanco.Observacao ?? string.Empty).Equals(solicitacaoNotaAnexo.Observacao ?? string.Empty) == false)
                return true;

            if (alterouBitmap == true)
                return true;
            else
                alterouBitmap = false;

            return false;
        }
    }
}
