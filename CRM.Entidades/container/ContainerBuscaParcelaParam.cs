using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaParcelaParam
    {
        public List<PVPedidoParcela> Parcelas { get; set; }
        public PVCondicaoPagamento PVCondicaoPagamentoEntidade { get; set; }
        public DateTime DataBase { get; set; }
        public ContainerBuscaParcelaTipoBusca TipoBusca { get; set; }
        public decimal ValorTotal { get; set; }
        public bool PermiteRecalcular { get; set; }
        public bool SolicitouGeracaoParcelas { get; set; }
        public Safra SafraEntidade { get; set; }
        public long IDPVCondicaoPagamento { get; set; }
    }
}
