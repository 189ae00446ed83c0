/*
 * Pairs one approval search container with a list of the same type, as plain settable properties
 * with no behavior.
 */
using System.Collections.Generic;

using CRM.Entidades.container;

namespace com.pelnedex.crm.adapters.pvpedido {
    public class PVPedidoInformacoesAprovacaoLista {
		public ContainerBuscaPVPedidoInformacoesAprovacao ContainerBuscaPVPedidoInformacoesAprovacao { get; set; }
		public List<ContainerBuscaPVPedidoInformacoesAprovacao> ListContainerBuscaPVPedidoInformacoesAprovacao { get; set; }
	}
}
