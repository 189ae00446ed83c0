using CRM.Entidades.enums;
using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaPVPedido
    {
        public string SimboloMoeda { get; set; }
        public string UnidadeDeMedidaTroca { get; set; }
        public string Numero { get; set; }
        public string Parceiro { get; set; }
        public DateTime DataMovimento { get; set; }
        public string SituacaoDescricao { get; set; }
        public decimal? ValorTotalLiquidoPedido { get; set; }
        public bool Troca { get; set; }
        public string PVTipoDeNegociacao { get; set; }
        public string StatusERP { get; set; }
        public string EtapaDeAprovacao { get; set; }
        public PVPedidoSituacao Situacao { get; set; }
        public DateTime DataHoraCadastro { get; set; }
        public string CHASSI { get; set; }
        public string DESCRICAODOPRODUTO { get; set; }
        public string CLASSEDOPRODUTO { get; set; }
        public int? TIPODEMAQUINA { get; set; }
        public DateTime? DATADEINICIODAGARANTIA { get; set; }
        public long IDPVPEDIDO { get; set; }
        public long? IDPARCEIRO { get; set; }
        public long IDPVTIPODENEGOCIACAO { get; set; }
        public string VALORTOTALLIQUIDOPEDIDOCAMBIO { get; set; }
        public bool? INTEGRADO { get; set; }
        public string FILIAL { get; set; }
        public string VENDEDOR { get; set; }
        public decimal? VALORTOTALCOMFRETE { get; set; }
        public long? IDREGRAETAPA { get; set; }
        public string DESCRICAO { get; set; }
        public int? ORDEM { get; set; }
        public string MINORDEM { get; set; }
        public long IDPVPEDIDOHISTORICOSITUACAO { get; set; }
    }
}
