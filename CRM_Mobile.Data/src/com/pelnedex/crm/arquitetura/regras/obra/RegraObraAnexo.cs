/*
 * Saves and deletes attachments of the obra held in RegraObra.obra, stamping that obra's change
 * date after each write. Change detection compares only name and observation with the stored copy.
 * The image is not compared, so the static alterouBitmap flag is the only way an image-only edit
 * counts as a change.
 */
using System;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.obra;
using com.pelnedex.crm.domain.obra;

namespace com.pelnedex.crm.arquitetura.regras.obra
{
	public class RegraObraAnexo
	{
		public static bool alterouBitmap;


		public static bool ExcluirObraAnexo(long idObraAnexo)
		{
			try
			{
				if (idObraAnexo == -1)
					return true;

				// The parent's change date is stamped before the delete, whatever Excluir then
				// returns.
				ObraRepository.Instance.UpdateDataAlteracao (RegraObra.obra.idObra);

				return ObraAnexoRepository.Instance.Excluir (idObraAnexo);
			}
			catch (Exception ex)
			{
				DCUtils.MostraMensagem(ex.Message, DCMessagePosition.CENTER);
			}

			return false;
		}

		public static async Task<bool> SalvarObraAnexo(ObraAnexo obraAnexo)
		{
			try
			{
				if (!await AlterouRegistro (obraAnexo))
					return true;

				// The repository save runs on the thread pool, and the parent's change date is
				// stamped only after it succeeds.
				if (!await Task.Run (() => { return ObraAnexoRepository.Instance.Salvar (obraAnexo); })) {
					DCUtils.MostraMensagem ("TRDZ_MSG_CRM_Mensagem_SalvoComErro", DCMessagePosition.CENTER);

					return false;
				} else
					ObraRepository.Instance.UpdateDataAlteracao (RegraObra.obra.idObra);
			}
			catch (Exception)
			{
				DCUtils.MostraMensagem ("TRDZ_MSG_CRM_Mensagem_SalvoComErro", DCMessagePosition.CENTER);

				return false;
			}

			return true;
		}

		public static async Task< bool> AlterouRegistro(ObraAnexo obraAnexo)
		{
			ObraAnexo objBanco = await ObraAnexoRepository.Instance.GetObraAnexo (obraAnexo.idObraAnexo);

			if (objBanco == null)
				return true;

			if (!(objBanco.nome ?? string.Empty).Equals(obraAnexo.nome ?? string.Empty))
				return true;

			if (!(objBanco.observacao ?? string.Empty).Equals(obraAnexo.observacao ?? string.Empty))
				return true;

			// When this flag is set, the attachment is saved even if its text fields match.
			if (alterouBitmap)
				return true;

			alterouBitmap = false;

			return false;
		}
	}
}
