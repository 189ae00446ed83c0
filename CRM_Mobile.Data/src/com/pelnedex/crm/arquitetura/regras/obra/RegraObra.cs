/*
 * Holds the obra being edited in a static field that the sibling rule classes read to stamp its
 * change date, and saves, validates and deletes obras through ObraRepository. A save first
 * compares the record with the stored copy, then checks the dates, and writes only when something
 * differs, so an untouched record counts as saved.
 */
using System;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.obra;
using System.Threading.Tasks;
using System.Globalization;

namespace com.pelnedex.crm.arquitetura.regras.obra
{
	public class RegraObra
	{
		public static domain.obra.Obra obra;

		/// <summary>
		/// Computed once when the class is first used, while configMonetario builds a fresh
		/// formatter on every read.
		/// </summary>
		public static string simboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter (true, DCConfiguracoesMonetarias.GetMoedaPadrao (EnumMoedaPadrao.PADRAO), TipoMonetario.PADRAO, null).CurrencySymbol.Trim ();

		public static NumberFormatInfo configMonetario { get => DCConfiguracoesMonetarias.GetNumberFormatter (false, DCConfiguracoesMonetarias.GetMoedaPadrao (EnumMoedaPadrao.PADRAO), TipoMonetario.PADRAO, null); }

		public static async Task<bool> SalvarObra(domain.obra.Obra obra)
		{
			// An unchanged record returns true without writing, so callers treat it as a
			// successful save.
			if (!await AlterouRegistro (obra))
				return true;

			if (!ValidarObra (obra))
				return false;

			if (!ObraRepository.Instance.Salvar (obra)) {
				DCUtils.MostraMensagem ("TRDZ_MSG_CRM_Mensagem_SalvoComErro", DCMessagePosition.CENTER);
				return false;
			}

			return true;
		}

		public static bool ValidarObra(domain.obra.Obra obra)
		{
			// Only a set end date is checked. Equal dates pass because only a strictly earlier end
			// fails: start on the 10th and end on the 5th shows the message and returns false.
			if(obra.dataTermino != null)
			{
				DateTime dt2 = (DateTime)obra.dataTermino;

				if (dt2 < obra.dataInicio) {
					DCUtils.MostraMensagem ("TRDZ_MSG_CRM_Mensagem_DataTerminoNaoPodeSerMenorQueDataInicio", DCMessagePosition.CENTER);

					return false;
				}
			}

			return true;
		}

		public static bool ExcluirObra(long idObra)
		{
			try
			{
				// -1 marks a record never persisted, so there is nothing to delete and it reports
				// success.
				if (idObra == -1)
					return true;

				// The change date is updated before the delete, so it happens even when Excluir
				// returns false.
				ObraRepository.Instance.UpdateDataAlteracao (obra.idObra);

				return ObraRepository.Instance.Excluir (idObra);
			}
			catch (Exception ex)
			{
				// Any exception is shown to the user and turned into a false result.
				DCUtils.MostraMensagem(ex.Message, DCMessagePosition.CENTER);
			}

			return false;
		}

		public static async Task<bool> AlterouRegistro(domain.obra.Obra obra)
		{
			domain.obra.Obra objBanco = await ObraRepository.Instance.GetObra (obra.idObra);

			// No stored copy means a new record, which always counts as changed.
			if (objBanco == null)
				return true;

			// Null and empty text are treated as equal by coalescing both sides to an empty
			// string.
			if (!(objBanco.descricao ?? string.Empty).Equals(obra.descricao ?? string.Empty))
				return true;

			if (!objBanco.dataInicio.Equals(obra.dataInicio))
				return true;

			if (!objBanco.dataTermino.Equals(obra.dataTermino))
				return true;

			if (!objBanco.idParceiro.Equals(obra.idParceiro))
				return true;

			if (!objBanco.idTipoDeObra.Equals(obra.idTipoDeObra))
				return true;

			if (!objBanco.valorContrato.Equals(obra.valorContrato))
				return true;

			if (!(objBanco.latitude ?? string.Empty).Equals(obra.latitude ?? string.Empty))
				return true;

			if (!(objBanco.longitude ?? string.Empty).Equals(obra.longitude ?? string.Empty))
				return true;

			return false;
		}

		public static bool ObraJaFoiSalvo()
		{
			// Reads the static obra, so it must be set before the call; -1 means not yet saved.
			return !(RegraObra.obra.idObra == -1);
		}
	}
}
