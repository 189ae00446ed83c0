/*
 * Declares plain state holders for the order screen. ControleFreteDistancia pairs a freight origin
 * and destination with an optional distance and gives that pair value equality, so it can serve as
 * a key. RegraPedidoControle groups the screen's flags with the approval, item, due-date, freight
 * and credit-limit objects, which carry no behavior of their own.
 */
using System;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.domain.usuariofilial;
using com.pelnedex.crm.domain.configuracao;
using Newtonsoft.Json.Linq;

namespace com.pelnedex.crm.arquitetura.regras.pedido
{
	public class ControleFreteDistancia
	{
		public decimal origem { get; set; }
		public decimal destino { get; set; }
		public decimal? distancia { get; set; }

		public ControleFreteDistancia() { }

		/// <summary>
		/// The doubled braces are escapes, so origem 10 and destino 20 give {10;20}. Decimals use
		/// the current culture, and distancia is left out.
		/// </summary>
		public override string ToString()
		{
			return String.Format(
				"{{{0};{1}}}",
				origem,
				destino
			);
		}

		/// <summary>
		/// Equality ignores distancia, so two instances with the same origem and destino are equal
		/// even when only one of them has a distance.
		/// </summary>
		public override bool Equals(object o)
		{
			ControleFreteDistancia c = (o as ControleFreteDistancia);

			return
				c != null
				&& c.origem == origem
				&& c.destino == destino;
		}

		public override int GetHashCode()
		{
			// The hash comes from the numeric values, so pairs that Equals treats as equal hash alike
			// whatever their decimal scale.
			return unchecked(origem.GetHashCode() * 31 + destino.GetHashCode());
		}
	}

	/// <summary>
	/// Mutable per-screen state. aprovacao and item are created on construction, while vencimento,
	/// pedidoVendaVencimento, frete and limiteCredito stay null until assigned.
	/// </summary>
	public class RegraPedidoControle
	{
		public Aprovacao aprovacao { get; set; } = new Aprovacao();
		/// <summary>
		/// Sets permiteAlteracaoFilialEntrega to true, which matches ItemPed's own default.
		/// </summary>
		public ItemPed item = new ItemPed
		{
			permiteAlteracaoFilialEntrega = true,
		};

		public Int64 idParceiro;
		public Boolean carregandoEdicaoPedido = false;
		public Boolean consultandoPedido = false;
		public Boolean mostraMensagemValidacao = true;

		/* CONTROLE DE TELA */
		public String origemPedido { get; set; }
		public Boolean novoPedido { get; set; }

		public Boolean margemDeLucroPorPedido { get; set; }
		public Boolean margemDeLucroPorItem { get; set; }

		public Boolean exibirLimiteCredito { get; set; }
		public Boolean exibirComissaoPorPedido { get; set; }

		public Boolean verificarLimiteCredito { get; set; }
		/// <summary>
		/// Blocking reasons are kept as independent flags, and all of them are false on
		/// construction.
		/// </summary>
		public Boolean bloqueadoPorParametro { get; set; } = false;
		public Boolean bloqueadoPorLimiteDeCredito { get; set; } = false;
		public Boolean bloqueadoPorItens { get; set; } = false;
		public Boolean bloqueadoPorPremiacao { get; set; } = false;
		public Boolean bloqueadoPorDesconto { get; set; } = false;
		public Boolean bloqueadoPorDescontoMaximo { get; set; } = false;
		public Boolean bloqueadoPorProcesso { get; set; } = false;
		public Boolean bloqueadoPorEtapaObrigatoria { get; set; } = false;

		public decimal valorVerificarLimiteCredito { get; set; } = 0;

		public Boolean carregandoPedido { get; set; } = false;
		public Vencimento vencimento { get; set; }
		public PedidoVendaVencimento pedidoVendaVencimento { get; set; }
		public Frete frete { get; set; }
		public LimiteCredito limiteCredito { get; set; }

	}

	/// <summary>
	/// Edit state for one order item; permiteAlteracaoFilialEntrega and dataFilialEntrega are
	/// public fields, not properties.
	/// </summary>
	public class ItemPed
	{
		public Boolean emEdicaoItemPedido { get; set; } = false;
		public Boolean editandoItem { get; set; } = false;
		public long id { get; set; }
		public decimal valorSemDesconto { get; set; }
		public Boolean preencherValorTabela { get; set; } = false;
		public Boolean permiteAlteracaoFilialEntrega = true;
		public UsuarioFilial dataFilialEntrega;
	}

	/// <summary>
	/// idProcesso and descontoMinimo are nullable and start null; temEtapaObrigatoria starts false.
	/// </summary>
	public class Aprovacao
	{
		public Int64? idProcesso { get; set; }
		public decimal? descontoMinimo { get; set; }
		public Boolean temEtapaObrigatoria { get; set; }
	}

	public class Frete
	{
		public Boolean emEdicaoPedidoFrete { get; set; } = false;
		public Object ovGRD_Frete { get; set; }
	}

	public class Vencimento
	{
		public Boolean emEdicaoPedidoVencimento { get; set; } = false;
		public Boolean permiteAdicionarRemoverVencimento { get; set; } = false;
		public decimal? prazoMaximo { get; set; } = null;
	}

	/// <summary>
	/// Only cpDisponivel is nullable, so an unknown available amount can be told apart from zero,
	/// while cpLimite and cpUtilizado default to 0.
	/// </summary>
	public class LimiteCredito
	{
		public decimal cpLimite { get; set; }
		public decimal? cpDisponivel { get; set; }
		public decimal cpUtilizado { get; set; }
	}
}
