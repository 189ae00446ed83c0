/*
 * Builds a new sales order from a crop input plan for a partner and returns it together with the
 * customer visit it belongs to and the plan's planned inputs. GerarPedidoPlanoSafra first gets a
 * visit from GerarAtendimentoPlanoSafraAsync. That method reuses the current new visit, reuses
 * today's visit when the branch allows only one visit a day, or inserts a fresh one.
 * GerarPedidoPlanoSafra then fills an in-memory order from the default payment condition, the next
 * order id and several parameters. It looks the plan up in the list held by
 * RegraAtendimento.atendimento. Any exception is shown as a centered message and the result
 * becomes a tuple of three nulls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.insumoplanejado;
using com.pelnedex.crm.domain.tabelapreco;
using com.pelnedex.crm.arquitetura.seletores;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.
arquitetura.repository.local;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.domain.usuariofilial;
using CRM_Mobile.Domain;
using com.pelnedex.crm.arquitetura.repository.tabelapreco;
using System.Windows;
using Newtonsoft.Json;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.produto;

namespace com.pelnedex.crm.arquitetura.regras.pedido
{
	public partial class RegraPedido
	{
//INICIO PLANOINSUMO


		/// <summary>
		/// The order screen's name for GerarPedidoPlanoSafra: the visit, the order and the planned
		/// inputs of the crop plan.
		/// </summary>
		public static Task<Tuple<Atendimento, Pedido, List<InsumoPlanejado>>> GerarPedidoPorPlanoSafraAsync(Int64 IDPlanoDeInsumo, Int64 IDParceiro)
		{
			// Returns GerarPedidoPlanoSafra's task directly, so the exceptions caught there give a
			// null tuple instead of a faulted task.
			return GerarPedidoPlanoSafra(IDPlanoDeInsumo, IDParceiro);
		}

		public static async Task<Tuple<Atendimento, Pedido, List<InsumoPlanejado>>> GerarPedidoPlanoSafra(Int64 IDPlanoDeInsumo, Int64 IDParceiro)
		{
			try
			{

			Atendimento atendimento = await GerarAtendimentoPlanoSafraAsync(IDParceiro);
				Int64 idFilial = MobileContext.Instance.getIdFilial();

				Int64 IDCondPag = -1;
				String descCondPag = "";
				// Takes the first default payment condition found; with none, the order keeps id
				// -1 and an empty description.
				CondicaoDePagamento cp = condicaoPagamentoDAO
					.findCondicaoDePagamentoPadraoPorUsuario(
						null,
						"",
						null
					)
					.FirstOrDefault();

				if (cp != null)
				{
					IDCondPag = cp.idCondicaoPagamento;
					descCondPag = cp.descricao;
				}
				else
				{
					IDCondPag = -1;
					descCondPag = "";
				}

				Int64 IDPedido = DralaTra.getInstance().getNextID("PEDIDO");
				Pedido pedido = new Pedido();
				pedido.idPedido = IDPedido;
				// The code is the absolute value of the id followed by P, so an id of -42 gives
				// 42P.
				pedido.codigo =
					Math.Abs(pedido.idPedido).ToString() +
					"P";

				SeletorRepository.LocalEntregaFaturamentoPorParceiroPedido(IDParceiro);

				try
				{
					// integrado becomes -1 only when ENVIAR_EXPEDICAO is exactly "1"; any other
					// value, or a failure reading it, gives 0.
					String ENVIAR_EXPEDICAO =
						DCParametro.getParameterValue(
							"ENVIAR_EXPEDICAO"
						);
					pedido.integrado =
						"1".Equals(ENVIAR_EXPEDICAO) ? (-1) : 0;
				}
				catch
				{ pedido.integrado = 0; }

				// A missing or non-numeric PEDIDO_BLOQUEADO falls back to 0, meaning an approved,
				// unblocked order. Only 1 blocks and only 0 approves, so a value such as 2 leaves
				// both flags false while status reads BLOQUEADO.
				int PEDIDO_BLOQUEADO = 0;
				try
				{
					PEDIDO_BLOQUEADO =
						Convert.ToInt32(
							DCParametro.getParameterValue(
								"PEDIDO_BLOQUEADO"
							)
						);
				}
				catch { PEDIDO_BLOQUEADO = 0; }
				pedido.bloqueado = PEDIDO_BLOQUEADO == 1;

				pedido.aprovado = PEDIDO_BLOQUEADO == 0;
				pedido.parcialmenteAtendido = false;
				pedido.atendido = false;
				pedido.cancelado = false;

				pedido.idTipoNegociacao = -1;
				// The visit id is taken from the visit returned above.
				pedido.idAtendimento = atendimento.idAtendimento;

				pedido.localFat_descricao = "";
				pedido.idParceiroEntrega = null;
				pedido.parceiroEntrega = "";
				pedido.idTipoDocumentoCobranca = -1;
				pedido.tipoDocCob_descricao = "";
				pedido.observacao = "";

				try
				{
					// True when VENCIMENTO_PADRAO_NO_PEDIDO converts to 0, and also when reading
					// or converting it fails.
					pedido.vencimentoNoFaturamento =
						Convert.ToInt32(
							DCParametro.getParameterValue(
								"VENCIMENTO_PADRAO_NO_PEDIDO"
							)
						)
						== 0;
				}
				catch
				{ pedido.vencimentoNoFaturamento = true; }

				try
				{
					// freteCif is true when FRETE_PADRAO_FOB converts to 0 and on any failure; any
					// other number gives false.
					pedido.freteCif =
						Convert.ToInt32(
							DCParametro.getParameterValue(
								"FRETE_PADRAO_FOB"
							)
						)
						== 0;
				}
				catch
				{ pedido.freteCif = true; }

				pedido.idCondicaoPagamento = IDCondPag;
				pedido.condPag_descricao = descCondPag;
				pedido.dataCadastro = Contexto.Instance.DataHoraAtual;
				// The delivery date is today cut to midnight, while dataCadastro keeps the full
				// timestamp.
				pedido.dataEntrega = Contexto.Instance.DataHoraAtual.Date; ;
				pedido.idFilial = idFilial;
				pedido.ordemDeCompra = "";
				pedido.regraBloqueio = "";
				pedido.ordemDeCarregamento = null;
				pedido.expedido = null;
				pedido.idSafra = null;
				pedido.idParceiro = IDParceiro;
				pedido.status = PEDIDO_BLOQUEADO == 0 ? "APROVADO" : "BLOQUEADO";
				pedido.valorTotal = 0;
				pedido.pesoTotal = 0;

				pedido.sincronizado = false;

				pedido.dataCadastro = Contexto.Instance.DataHoraAtual;

				// The plan is searched among the plans of RegraAtendimento.atendimento, which is
				// the visit obtained above only when that visit was new. With no match, idSafra
				// stays null and safra_descricao is left unset.
				PlanoDeInsumo planodeinsumo = RegraAtendimento.atendimento
					.listPlanoDeInsumo
					.Where(s => s.idPlanoDeInsumo == IDPlanoDeInsumo)
					.FirstOrDefault();

				if (planodeinsumo != null)
				{
					pedido.idSafra = planodeinsumo.idSafra;
					pedido.safra_descricao = planodeinsumo.safra_descricao;
				}

				// Repeats the same lookup to take the plan's planned inputs; the third tuple item
				// is null when no plan matches.
				List<InsumoPlanejado> listIP =
					RegraAtendimento.atendimento
						.listPlanoDeInsumo
						.Where(
							s => s.idPlanoDeInsumo == IDPlanoDeInsumo
						)
						.Select(
							s => s.listInsumoPlanejado
						)
						.FirstOrDefault();

				return
					new Tuple<
						Atendimento,
						Pedido,
						List<InsumoPlanejado>
					>(
						atendimento,
						pedido,
						listIP
					);
			}
			catch (IndexOutOfRangeException ex)
			{
				// IndexOutOfRangeException is handled the same way as any other exception: the
				// message is shown and three nulls are returned, so callers must check the items
				// for null.
				DCUtils.MostraMensagem(
					ex.Message,
					DCMessagePosition.CENTER
				);
				return
					new Tuple<
						Atendimento,
						Pedido,
						List<InsumoPlanejado>
					>(
						null,
						null,
						null
					);
			}
			catch (Exception ex)
			{
				DCUtils.MostraMensagem(
					ex.Message,
					DCMessagePosition.CENTER
				);
				return
					new Tuple<
						Atendimento,
						Pedido,
						List<InsumoPlanejado>
					>(
						null,
						null,
						null
					);
			}
		}

		/// <summary>
		/// Resolves the visit for the order in three steps that stop at the first hit; only the
		/// last step writes to the database.
		/// </summary>
		public static async Task<Atendimento> GerarAtendimentoPlanoSafraAsync(Int64 idParceiro)
		{
			// A visit still marked new is reused as it is, with no lookup or insert.
			if (RegraAtendimento.atendimento.novo)
			{
				return RegraAtendimento.atendimento;
			}

			// When this per-branch parameter is "1", the partner's existing visit found by
			// findAtendimentoNaData is loaded and returned instead of a second one being created.
			if ("1".Equals(DCParametro.getParameterValue(
				"RESTRINGIR_UM_ATENDIMENTO_DIA",
				MobileContext.Instance.getIdFilial()
			)))
			{
				Int64? idAtendimento = atendimentoDAO.findAtendimentoNaData(
					idParceiro
				);

				if (idAtendimento != null)
				{
					return await atendimentoDAO.GetPorIDAsync(
							(long)(idAtendimento)
						);
				}
			}

			// The visit type comes from the multi-selection configuration, or from the producer
			// configuration when the first is absent. If both are absent, reading cGeral.valor
			// below throws.
			Configuracao cGeral =
				configuracaoDAO.GetConfiguracao(
					DCConfiguracao.IDATENDIMENTO_PEDIDOMULTISELECAO
				);

			if (cGeral == null)
			{
				cGeral =
					configuracaoDAO.GetConfiguracao(
						DCConfiguracao.IDATENDIMENTO_PRODUTOR
					);
			}

			// Uses the first location returned for the partner; with none, reading local.idLocal
			// throws and the caller reports the message.
			Local local =
				localDAO
					.findLocaisPorParceiroAtendimento(
						idParceiro,
						true,
						false,
						false
					)
					.FirstOrDefault();

			// Start and end are both set to now, and the hour strings use the TimeSpan hh:mm
			// format, so 14:05 gives "14:05".
			Atendimento atendimento =
				new Atendimento()
				{
					idParceiro =
					idParceiro,
					idTipoAtendimento =
					cGeral.valor != null ?
						(long?)(Convert.ToInt64(
						cGeral.valor
						)) : null,
					idLocal =
					local.idLocal,
					endereco =
					local.endereco,
					dataInicio =
					Contexto.Instance.DataHoraAtual,
					horaInicio =
							Contexto.Instance.DataHoraAtual.TimeOfDay.ToString(@"hh\:mm"),
					dataFim =
							Contexto.Instance.DataHoraAtual,
					horaFim =
							Contexto.Instance.DataHoraAtual.TimeOfDay.ToString(@"hh\:mm"),
				};

			// The insert returns the new id, and the visit is read back by that id, so the
			// returned instance comes from the repository and not from the object built here.
			Int64? ID = atendimentoDAO.insertAtendimento(
				atendimento
			);

			return await atendimentoDAO.GetPorIDAsync((Int64)ID);
		}
//FIM PLANOINSUMO
	}
}
