/*
 * Handles an obra's machine entries: it lists product classes at a configured grouping level,
 * saves and deletes machine rows, and stamps the parent obra's change date after writes. The class
 * lookup reads two configuration values. It returns null when either cannot be converted or when
 * the chosen level exceeds the number of levels. Otherwise it queries the repository for the HORAS
 * report filtered by idObra. Machine saves are skipped when the class id and hours match the
 * stored copy.
 */
using System;
using com.pelnedex.crm.arquitetura.repository.obra;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using System.Collections.Generic;
using com.pelnedex.crm.domain.classeproduto;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.classeproduto;
using com.pelnedex.crm.arquitetura.repository.obramaquina;

namespace com.pelnedex.crm.arquitetura.regras.obra
{
	public class RegraObraMaquina
	{
		public static async Task< List<ClasseProduto>> GetClasseDeProdutoPorDescricaoGrupoMaquinas(long idObra)
		{
			// A missing configuration entry makes the .valor access below throw inside the try, so
			// the method returns null.
			Configuracao configuracaoNivel = ConfiguracaoRepository.Instance.GetConfiguracao (DCConfiguracao.NIVEL_MAQUINA_GRUPO);

			int tipoBusca = 1;

			try
			{
				// Text that is not an integer throws FormatException, which is caught and turns
				// into a null result.
				tipoBusca = Convert.ToInt32 (configuracaoNivel.valor);
			}
			catch
			{
				return null;
			}

			int numeroNiveis = 1;

			try
			{
				// The null-conditional lets a missing entry reach Convert.ToInt32 as null, which
				// gives 0, so any level of 1 or more is then rejected below.
				numeroNiveis = Convert.ToInt32 (ConfiguracaoRepository.Instance.GetConfiguracao (DCConfiguracao.NUMERO_NIVEIS_CLASSES)?.valor);
			}
			catch
			{
				return null;
			}

			// Level 3 with only 2 configured levels returns null instead of querying.
			if (tipoBusca > numeroNiveis)
				return null;

			return await ClasseProdutoRepository.Instance.GetClassesDeProdutoPorNivelAsync (tipoBusca, TipoRelatorioClasseProduto.HORAS, null, null, null, null, idObra, true);
		}

		public static bool ExcluirObraMaquina(long idObraMaquina)
		{
			try
			{
				// -1 marks an unsaved row, reported as deleted without a repository call.
				if (idObraMaquina == -1)
					return true;

				ObraRepository.Instance.UpdateDataAlteracao (RegraObra.obra.idObra);

				return ObraMaquinaRepository.Instance.Excluir (idObraMaquina);
			}
			catch (Exception ex)
			{
				DCUtils.MostraMensagem(ex.Message, DCMessagePosition.CENTER);
			}

			return false;
		}

		public static async Task<bool> SalvarObraMaquina(domain.obramaquina.ObraMaquina obra)
		{
			// Unchanged rows return true without writing or stamping the obra's change date.
			if (!await AlterouRegistro (obra))
				return true;

			if (!ObraMaquinaRepository.Instance.Salvar (obra)) {
				DCUtils.MostraMensagem ("TRDZ_MSG_CRM_Mensagem_SalvoComErro", DCMessagePosition.CENTER);

				return false;
			} else
				ObraRepository.Instance.UpdateDataAlteracao (RegraObra.obra.idObra);

			return true;
		}

		public static async Task< bool> AlterouRegistro(domain.obramaquina.ObraMaquina obraMaquina)
		{
			domain.obramaquina.ObraMaquina objBanco = await ObraMaquinaRepository.Instance.GetObraMaquina (obraMaquina.idObraMaquina);

			// No stored row means a new entry, which counts as changed; after that only the class
			// id and hours are compared.
			if (objBanco == null)
				return true;

			if (!objBanco.idClasseDeProduto.Equals(obraMaquina.idClasseDeProduto))
				return true;

			if (!objBanco.quantidadeHoras.Equals(obraMaquina.quantidadeHoras))
				return true;

			return false;
		}
	}
}
