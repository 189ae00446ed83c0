/*
 * Handles the images attached to the services of an attendance, either in the database through
 * repository singletons or in the attendance held in RegraAtendimento.atendimento. Callers choose
 * the path with the emMemoria flag. The in-memory path writes nothing to storage: it assigns IDs
 * and display order and sets the novo, alterado and excluido flags on the image objects.
 * Operations return tuples of success and an error message, and every caught exception is also
 * sent to DCUtils.EnviaInsights. Size limits come from configuration, falling back to a per-branch
 * parameter.
 */
using System.Linq;
using System.Collections.Generic;
using com.pelnedex.crm.domain.servicoatendimentoimagem;
using com.pelnedex.crm.domain.servicoatendimento;
using System;

using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.regras.servicoatendimento
{
	public class RegraServicoAtendimentoImagem
	{

		/// <summary>
		/// Repository singletons shared by all static methods. They are used only on the database
		/// path, or for reading configuration.
		/// </summary>
		private static ServicoAtendimentoRepository servicoAtendimentoDAO = ServicoAtendimentoRepository.Instance;

		private static ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;

		/// <summary>
		/// Expects the service to be present in the loaded attendance, because the image list is
		/// read directly from the FirstOrDefault result.
		/// </summary>
		public static List<ServicoAtendimentoImagem> GetListServicoAtendimentoImagem(long? idServicoAtendimento) {
			return RegraAtendimento.atendimento.listServicoAtendimento.Where(s => s.idServicoAtendimento == idServicoAtendimento).FirstOrDefault().listServicoAtendimentoImagem;
		}

		/// <summary>
		/// Reads only the configuration entry and never the branch parameter. A missing value
		/// converts to 0, so a missing value, a zero and a conversion failure all give null,
		/// meaning no pixel limit.
		/// </summary>
		public static int? TamanhoImagemMaximoPixelPermitido() {
			int? TAMANHO = null;
			try {
				TAMANHO = Convert.ToInt32(configuracaoDAO.GetConfiguracao(DCConfiguracao.TAMANHO_IMAGEM_PIXEL)?.valor);
				if (TAMANHO == 0) {
					TAMANHO = null;
				}
			} catch {

			}
			return TAMANHO;
		}

		/// <summary>
		/// On the database path, novo inserts the image. An order-only change (alteradoOrdem
		/// without alterado) updates only order and highlight. Any other case does a full update,
		/// but only when image bytes are present. If none of these apply, nothing is written and
		/// the call still reports success.
		/// </summary>
		public static Tuple<bool, string> SalvarOuAtualizar(ServicoAtendimentoImagem servicoAtendimentoImagem, bool emMemoria = false, bool novo = false) {
			try {
				if (!emMemoria) {
					if (novo) {
						RegraServicoAtendimentoImagem.servicoAtendimentoDAO.insertServicoAtendimentoImagem(servicoAtendimentoImagem);
					} else if (servicoAtendimentoImagem.alteradoOrdem && !servicoAtendimentoImagem.alterado) {						
						RegraServicoAtendimentoImagem.servicoAtendimentoDAO.updateServicoAtendimentoOrdem((long)servicoAtendimentoImagem.idServicoAtendimentoImagem, servicoAtendimentoImagem.ordem, servicoAtendimentoImagem.imagemdestaque);
					} else if (servicoAtendimentoImagem.imagem != null) {
						RegraServicoAtendimentoImagem.servicoAtendimentoDAO.updateServicoAtendimentoImagem((long)servicoAtendimentoImagem.idServicoAtendimentoImagem, servicoAtendimentoImagem.ordem, servicoAtendimentoImagem.imagem, servicoAtendimentoImagem.observacao, servicoAtendimentoImagem.imagemdestaque, servicoAtendimentoImagem.imagemNome);
					}
				} else {
					// Falls back to a detached empty service. The empty service is never added to
					// the attendance list, so images added to it stay out of the attendance.
					ServicoAtendimento servicoAtendimento = RegraAtendimento.atendimento.listServicoAtendimento.Where(s => s.idServicoAtendimento == servicoAtendimentoImagem.idServicoAtendimento).FirstOrDefault();
					if (servicoAtendimento == null) {
						servicoAtendimento = new ServicoAtendimento();
					}

					// A nonzero service ID repeats the lookup, so the fallback service above is
					// replaced by the lookup result.
					if (servicoAtendimentoImagem.idServicoAtendimento != null && servicoAtendimentoImagem.idServicoAtendimento != 0) {
						servicoAtendimento = RegraAtendimento.atendimento.listServicoAtendimento.Where(s => s.idServicoAtendimento == servicoAtendimentoImagem.idServicoAtendimento).FirstOrDefault();
						if (servicoAtendimentoImagem.idServicoAtendimentoImagem == null) {
							// A missing image ID means a new image. It gets the next ID of the
							// SERVICOATENDIMENTOIMAGEM sequence and is flagged novo.
							servicoAtendimentoImagem.idServicoAtendimentoImagem = DralaTra.getInstance().getNextID("SERVICOATENDIMENTOIMAGEM");
							servicoAtendimentoImagem.novo = true;
							if ((servicoAtendimento.listServicoAtendimentoImagem?.Count() ?? 0) == 0) {
								servicoAtendimentoImagem.ordem = 0;
								servicoAtendimento.listServicoAtendimentoImagem = new List<ServicoAtendimentoImagem>() { servicoAtendimentoImagem };
							} else {
								// Appends after the highest order among images not marked
								// excluido. For example, orders 0, 1 and 3 give 4. If every image
								// is excluded, Max is null and the order becomes -1 + 1 = 0.
								servicoAtendimentoImagem.ordem = (servicoAtendimento.listServicoAtendimentoImagem.Where(s => !s.excluido).Max(s => (int?)s.ordem) ?? -1) + 1;
								servicoAtendimento.listServicoAtendimentoImagem.Add(servicoAtendimentoImagem);
							}
						} else {
							// An existing ID replaces its entry. The list is then re-sorted by
							// order, then ID, to keep display order after the swap.
							ServicoAtendimentoImagem servicoAtendimentoImagemDelete = servicoAtendimento.listServicoAtendimentoImagem.Where(s => s.idServicoAtendimentoImagem == servicoAtendimentoImagem.idServicoAtendimentoImagem).FirstOrDefault();
							servicoAtendimentoImagem.alterado = true;
							servicoAtendimento.listServicoAtendimentoImagem.Remove(servicoAtendimentoImagemDelete);
							servicoAtendimento.listServicoAtendimentoImagem.Add(servicoAtendimentoImagem);
							servicoAtendimento.listServicoAtendimentoImagem = servicoAtendimento.listServicoAtendimentoImagem.OrderBy(s => s.ordem).ThenBy(s => s.idServicoAtendimentoImagem).ToList();
						}
					} else {
						// Same insert-or-replace logic as above, applied to whichever service was
						// found or created before the ID check.
						if (servicoAtendimentoImagem.idServicoAtendimentoImagem == null) {
							servicoAtendimentoImagem.idServicoAtendimentoImagem = DralaTra.getInstance().getNextID("SERVICOATENDIMENTOIMAGEM");
							servicoAtendimentoImagem.novo = true;
							if ((servicoAtendimento.listServicoAtendimentoImagem?.Count() ?? 0) == 0) {
								servicoAtendimentoImagem.ordem = 0;
								servicoAtendimento.listServicoAtendimentoImagem = new List<ServicoAtendimentoImagem>() { servicoAtendimentoImagem };
							} else {
								servicoAtendimentoImagem.ordem = (servicoAtendimento.listServicoAtendimentoImagem.Where(s => !s.excluido).Max(s => (int?)s.ordem) ?? -1) + 1;
								servicoAtendimento.listServicoAtendimentoImagem.Add(servicoAtendimentoImagem);
							}						
						} else {
							servicoAtendimentoImagem.alterado = true;
							servicoAtendimento.listServicoAtendimentoImagem.Remove(servicoAtendimento.listServicoAtendimentoImagem.Where(s => s.idServicoAtendimentoImagem == servicoAtendimentoImagem.idServicoAtendimentoImagem).FirstOrDefault());
							servicoAtendimento.listServicoAtendimentoImagem.Add(servicoAtendimentoImagem);
							servicoAtendimento.listServicoAtendimentoImagem = servicoAtendimento.listServicoAtendimentoImagem.OrderBy(s => s.ordem).ThenBy(s => s.idServicoAtendimentoImagem).ToList();
						}										
					}

					// Images not flagged alterado, which includes new ones unless the caller set
					// the flag, get a reference suffix from their ID. For example, "abc" with ID
					// 57 becomes "abc/is_57".
					if (!servicoAtendimentoImagem.alterado) {
						servicoAtendimentoImagem.imagemReferencia = $"{servicoAtendimentoImagem.imagemReferencia}/is_{servicoAtendimentoImagem.idServicoAtendimentoImagem}";
					}
				}
				return new Tuple<bool, string>(true, null);
			} catch (Exception erro) {
				DCUtils.EnviaInsights(erro, "Erro no método SalvarOuAtualizar");
				return new Tuple<bool, string>(false, erro.Message);
			}
		}

		/// <summary>
		/// The in-memory search scans each service that has an image list and stops at the first
		/// image with a matching ID. Not finding one is reported as failure with "Registro não
		/// encontrado", not as an exception.
		/// </summary>
		public static Tuple<ServicoAtendimentoImagem, bool, string> FindServicoAtendimentoImagem(long idServicoAtendimentoImagem, bool emMemoria = false) {
			try {
				ServicoAtendimentoImagem servicoAtendimentoImagem = null;
				if (!emMemoria) {
					servicoAtendimentoImagem = RegraServicoAtendimentoImagem.servicoAtendimentoDAO.findServicoAtendimentoImagem(idServicoAtendimentoImagem);
				} else {
					foreach (var listImagemPorServico in RegraAtendimento.atendimento.listServicoAtendimento.Where(s => s.listServicoAtendimentoImagem != null).Select(s => s.listServicoAtendimentoImagem)) {
						servicoAtendimentoImagem = listImagemPorServico.Where(s => s.idServicoAtendimentoImagem == idServicoAtendimentoImagem).FirstOrDefault();
						if (servicoAtendimentoImagem != null) {
							break;
						}
					}
				}
				return new Tuple<ServicoAtendimentoImagem, bool, string>(servicoAtendimentoImagem, servicoAtendimentoImagem != null, servicoAtendimentoImagem != null ? null : "Registro não encontrado");
			} catch (Exception erro) {
				DCUtils.EnviaInsights(erro, "Erro no método FindServicoAtendimentoImagem");
				return new Tuple<ServicoAtendimentoImagem, bool, string>(null, false, erro.Message);
			}
		}

		public static Tuple<bool, string> Excluir(long idServicoAtendimentoImagem, bool emMemoria = false) {
			string erro = "Registro não encontrado";
			bool sucesso = false;
			try {
				ServicoAtendimentoImagem servicoAtendimentoImagem = new ServicoAtendimentoImagem();
				if (!emMemoria) {
					// The database path succeeds only when at least one row was deleted.
					sucesso = RegraServicoAtendimentoImagem.servicoAtendimentoDAO.deleteServicoAtendimentoImagem(idServicoAtendimentoImagem) > 0;
				} else {
					foreach (var listImagemPorServico in RegraAtendimento.atendimento.listServicoAtendimento.Where(s => s.listServicoAtendimentoImagem != null).Select(s => s.listServicoAtendimentoImagem)) {
						servicoAtendimentoImagem = listImagemPorServico.Where(s => s.idServicoAtendimentoImagem == idServicoAtendimentoImagem).FirstOrDefault();
						if (servicoAtendimentoImagem != null) {
							sucesso = servicoAtendimentoImagem != null;
							if (!sucesso) {
								break;
							}
							// In memory this is a soft delete. The image stays in its list, marked
							// excluido with its bytes cleared, so order assignment in
							// SalvarOuAtualizar skips it.
							servicoAtendimentoImagem.excluido = true;
							servicoAtendimentoImagem.imagem = null;
							break;
						}
					}
				}

				return new Tuple<bool, string>(sucesso, sucesso ? null : erro);
			} catch (Exception e) {
				DCUtils.EnviaInsights(e, "Erro no método Excluir");
				return new Tuple<bool, string>(false, e.Message);
			}
		}

		public static async Task<Tuple<bool, int>> TamanhoImagemPermitido(long? tamanhoImagem, string pathImagem = null) {
			// With no size given, the size is the byte length of the file opened at pathImagem.
			tamanhoImagem = tamanhoImagem != null ? tamanhoImagem : ((await DCUtils.AbrirArquivo(pathImagem, PCLStorage.FileAccess.Read)).Length);
			// The kilobyte limit is returned in both cases for use in messages. For example, a 100
			// KB limit allows up to 102400 bytes, and 102401 bytes fails.
			if (tamanhoImagem > TAMANHO_MAXIMO_EM_BYTES) {
				return new Tuple<bool, int>(false, TAMANHO_MAXIMO_EM_KBYTES);
			}
			return new Tuple<bool, int>(true, TAMANHO_MAXIMO_EM_KBYTES);
		}

		/// <summary>
		/// Uses the configuration entry first, then the branch parameter when that entry is blank.
		/// A zero or an unconvertible value gives null.
		/// </summary>
		public static int? TAMANHO_MAXIMO_EM_PIXELS {
			get {
				try {
					string TAMANHO = configuracaoDAO.GetConfiguracao(DCConfiguracao.TAMANHO_IMAGEM_PIXEL)?.valor;
					if (string.IsNullOrWhiteSpace(TAMANHO)) {
						TAMANHO = DCParametro.getParameterValue("TAMANHO_IMAGEM_PIXEL", MobileContext.Instance.getIdFilial());
					}
					int tamanho = Convert.ToInt32(TAMANHO);
					return tamanho == 0 ? (int?)null : tamanho;
				} catch {
					return null;
				}
			}
		}

		/// <summary>
		/// Uses configuration first, then the branch parameter. A non-numeric value falls back to
		/// 100 KB, and a null value converts to 0.
		/// </summary>
		public static int TAMANHO_MAXIMO_EM_KBYTES {
			get {
				try {
					string TAMANHO = configuracaoDAO.GetConfiguracao(DCConfiguracao.TAMANHO_IMAGEM)?.valor;
					if (string.IsNullOrWhiteSpace(TAMANHO)) {
						TAMANHO = DCParametro.getParameterValue("TAMANHO_IMAGEM", MobileContext.Instance.getIdFilial());
					}
					return Convert.ToInt32(TAMANHO);
				} catch {
					return 100;
				}
			}
		}

		public static int TAMANHO_MAXIMO_EM_BYTES {
			get {
				try {
					// Converts the kilobyte limit to bytes. For example, 100 becomes 102400.
					return TAMANHO_MAXIMO_EM_KBYTES * 1024;
				} catch {
					return 100 * 1024;
				}
			}
		}
	}
}
