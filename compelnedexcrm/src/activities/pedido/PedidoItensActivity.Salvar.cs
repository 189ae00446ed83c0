/*
 * Builds visit records from orders and saves the order item being edited on this screen.
 * GerarAtendimento either reuses the customer's visit for the day, when the branch allows only one
 * visit per day, or fills a new Atendimento from the order, the current time and, if enabled, the
 * GPS fix. Salvar reads the form through AssociaValoresCampos and persists itemPedido against the
 * visit held in RegraAtendimento.atendimento. It then refreshes the credit limit data and reloads
 * the item list of RegraPedido.pedido. The salvando flag blocks overlapping calls and is cleared
 * on each exit path.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using System;
using System.Linq;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.arquitetura.cm.geral;
using Android.Views;
using com.pelnedex.crm.domain.tabelapreco;
using com.pelnedex.crm.domain.vendedor;
using com.pelnedex.crm.domain.agente;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.services.location;
using com.pelnedex.crm.domain.filial;
using com.pelnedex.crm.arquitetura.repository.filial;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.domain.usuariofilial;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.agente;
using com.pelnedex.crm.arquitetura.repository.tabelapreco;
using com.pelnedex.crm.arquitetura.repository.vendedor;
using com.pelnedex.crm.arquitetura.repository.vinculolocalfilial;
using com.pelnedex.crm.arquitetura.repository.usuariofilial;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.local;

namespace com.pelnedex.crm.activities.pedido
{
	public partial class PedidoItensActivity : CRMActivity
	{
		/// <summary>
		/// Repository singletons held in static fields, so every instance of the activity shares
		/// the same objects.
		/// </summary>
		private static ItemPedidoRepository itemPedidoDAO = ItemPedidoRepository.Instance;
		private static ParceiroRepository parceiroDAO = ParceiroRepository.Instance;
		private static AgenteRepository agenteDAO = AgenteRepository.Instance;
		private static TabelaPrecoRepository tabelaPrecoDAO = TabelaPrecoRepository.Instance;
		private static VendedorRepository vendedorDAO = VendedorRepository.Instance;
		private static ProdutoRepository produtoDAO = ProdutoRepository.Instance;
		private static VinculoLocalFilialRepository vinculoLocalFilialDAO = VinculoLocalFilialRepository.Instance;
		private static UsuarioFilialRepository usuarioFilialDAO = UsuarioFilialRepository.Instance;
		private static CondicaoDePagamentoRepository condicaoDePagamentoDAO = CondicaoDePagamentoRepository.Instance;
        private static ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;

		/// <summary>
		/// If pedido.idAtendimento is -1, the blank Atendimento created here is returned with none
		/// of its fields set.
		/// </summary>
		public static Atendimento GerarAtendimento(Pedido pedido) {
			Atendimento atendimento = new Atendimento();

			if (pedido.idAtendimento != -1) {
                // When the one-visit-per-day parameter is "1", an existing visit for the customer
                // on that day is loaded by its id and returned as is, skipping every field set
                // below.
                if ("1".Equals(DCParametro.getParameterValue("RESTRINGIR_UM_ATENDIMENTO_DIA", CRM.DAO.Contexto.Instance.IDFilial))) {
                    var atderestrito = AtendimentoRepository.Instance.findAtendimentoNaData(pedido.idParceiro);

                    if (atderestrito != null) {
                        return AtendimentoRepository.Instance.GetPorID((long)atderestrito);
                    }
                }

				atendimento.idParceiro = pedido.idParceiro;
                atendimento.idTipoAtendimento = pedido.idTipoAtendimento;
				atendimento.idLocal = pedido.idLocalFaturamento;
				var listLocal = LocalRepository.Instance.findLocaisPorParceiroAtendimento(pedido.idParceiro);
				// FirstOrDefault yields null when the billing location is not among the customer's
				// visit locations, and the address is then left null.
				atendimento.endereco = listLocal.Where(x => x.idLocal == atendimento.idLocal).FirstOrDefault()?.endereco;
				atendimento.dataInicio = pedido.dataInicioAtendimento;
				// TimeOfDay is a TimeSpan, so hh is the hour within the day; a start of 14:05:30
				// becomes "14:05".
				atendimento.horaInicio =  pedido.dataInicioAtendimento.TimeOfDay.ToString(@"hh\:mm");
				// The visit ends at the moment this method runs, taken from the context clock.
				atendimento.dataFim = CRM.DAO.Contexto.Instance.DataHoraAtual;
                atendimento.horaFim = CRM.DAO.Contexto.Instance.DataHoraAtual.TimeOfDay.ToString(@"hh\:mm");

                var coletaPontoAtendimento = false;

                // If the parameter lookup fails or the parameter is missing, coordinate collection
                // stays off.
                try
                {
                    coletaPontoAtendimento = "1".Equals(DataUtils.GetParameterValue("COLETA_PONTO_ATENDIMENTO", CRM.DAO.Contexto.Instance.IDFilial));
                }
                catch
                {
                    //ignorar pois o parametro pode não existir
                }

                // ToString follows the current culture, which may use a comma as the decimal
                // separator; the Replace turns -23,5501 into -23.5501. When collection is off or
                // there is no fix, the coordinates stay null.
                atendimento.latitude = coletaPontoAtendimento && CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Latitude.ToString().Replace(",", ".") : null;
                atendimento.longitude = coletaPontoAtendimento && CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Longitude.ToString().Replace(",", ".") : null;
                // Altitude may be null, and the ?. then yields null instead of text.
                atendimento.altitude = coletaPontoAtendimento && CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Altitude?.ToString().Replace(",", ".") : null;
                // The GPS status is stored whenever collection is on, even when no coordinates
                // exist.
                atendimento.statusgps = coletaPontoAtendimento ? CRM_GPS.Status : null;
            }

			return atendimento;
		}

		private bool Salvar (bool associaValoresCampos = true)
		{
			// A second call made while a save is running returns false at once and touches no
			// data.
			if(salvando) {
				// Timer tem problemas pois pode ser chamado mais de uma vez.
				return false;
			}

			salvando = true;
			try {
				// Callers that pass false skip reading the form and the margin check, and save
				// itemPedido as it already is.
				if (associaValoresCampos) {
					if(!AssociaValoresCampos()){
						salvando = false;
                        return false;
					}

					// A failed margin check only shows its messages; the save still goes on.
					if (!RegraItemPedido.AtualizaStatusPorMargemDeLucro(itemPedido)) {
                        MostrarMensagens(GravityFlags.Center);
                    }
				}

				// The item is saved against the visit held in RegraAtendimento.atendimento, so
				// that visit must be set before this runs.
				if(!RegraItemPedido.SalvarOuAtualizar(itemPedido, RegraAtendimento.atendimento.idAtendimento, RegraAtendimento.atendimento.idParceiro, RegraAtendimento.atendimento.dataInicio)) {
                    MostrarMensagens(GravityFlags.Center);
					salvando = false;
					return false;
                }

				// nesses pontos eu preciso do pedido de novo. Porque entrou o listItemPedido. Veio do salvar Itempedido.
				RegraPedidoVencimento.PreencherTabelaLimiteCredito(RegraAtendimento.atendimento.idParceiro);

				// A null available credit counts as zero.
				RegraPedido.regraPedidoControle.valorVerificarLimiteCredito = RegraPedido.regraPedidoControle.limiteCredito.cpDisponivel ?? 0;
				// The flag is cleared here, before the freight and reload steps; if those steps
				// throw, the catch clears it as well.
				salvando = false;

                // Esse trecho salva o controle do frete do pedido industrializado
                if (RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB && !RegraPedido.pedido.freteCif  && produto.industrializado) {
                    var controleFreteDistancia = new ControleFreteDistancia();
                    // The origin is the product's source branch, or the context branch when the
                    // product has none.
                    controleFreteDistancia.origem = (decimal)(produto.idFilialOrigem != null ? (long)produto.idFilialOrigem : CRM.DAO.Contexto.Instance.IDFilial);
                    controleFreteDistancia.destino = MobileContext.Instance.getIdLocalFilial();
                    // An empty distance field stores a null distance; otherwise the text is
                    // converted using the current culture's number format.
                    controleFreteDistancia.distancia = !String.IsNullOrEmpty(ovTXT_DistanciaEntreFilialEntregaEFilialContexto.Text) ? Convert.ToDecimal(ovTXT_DistanciaEntreFilialEntregaEFilialContexto.Text) : (decimal?)null;
                    salvaControleFreteDistancia(controleFreteDistancia);
                }

                // The item list is read again from storage so that the order in memory includes
                // the item just saved, and is then passed through recuperaItemPedido.
                RegraPedido.pedido.listItemPedido = itemPedidoDAO.GetPorIDPedido(RegraPedido.pedido.idPedido);
                RegraPedido.pedido.listItemPedido = RegraPedido.recuperaItemPedido(RegraPedido.pedido.listItemPedido);
            } catch (Exception e) {
				// Any exception is reported and turned into a false result, so callers see a
				// failed save rather than a crash.
				DCUtils.EnviaInsights(e, null, null, null);
				salvando = false;
				return false;
			}
			return true;
		}
		// Verifica se o item é a tabela de preco selecionada.
		private bool EhTabelaDePrecoSelecionada(ItemTabelaPreco s) {
			return s.IDItemTabelaDePreco == itemPedido.idTabelaDePreco;
		}
    }
}
