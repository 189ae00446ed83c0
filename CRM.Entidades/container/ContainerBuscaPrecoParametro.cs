using CRM.Entidades.entidades;
using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaPrecoParametro
    {
        public Parceiro parceiro { get; set; }
        public Produto produto { get; set; }
        public PVTabelaPreco pvTabelaPreco { get; set; }
        public Filial filial { get; set; }
        public string moeda { get; set; }
        public DateTime? dataReferencia { get; set; }
        public bool isDMA { get; set; }
        public bool isTabelaPrecoMultimoeda { get; set; }
        public string representante { get; set; }
        public Local local { get; set; }
        public string tipoParceiroList { get; set; }
        public decimal? grupoAreaNegocioList { get; set; }
        public string classeDeProduto { get; set; }
        public ContainerBuscaPrecoParametro parametroCopiaItem { get; set; }
        public ContainerBuscaPrecoParametro parametroObsAddValor { get; set; }
        public decimal? motivoAlteracaoPreco { get; set; }
        public decimal? valorOriginalTabelaPreco { get; set; }
        public long IDMoeda { get; set; }
        public DateTime DataContexto { get; set; }
        public long IDFilialFaturamento { get; set; }
        public long IDFilialCadastro { get; set; }
        public long IDProduto { get; set; }
        public long IDUsuarioVendedor { get; set; }
        public DateTime? DataVencimento { get; set; }
        public long? IDCondicaoPagamento { get; set; }
        public long IDLocalFaturamento { get; set; }
        public long IDTipoNegociacao { get; set; }
        public long IDPVConfiguradorTipoNegociacao { get; set; }
        public SolicitanteOrigem SolicitacaoOrigem { get; set; }
        public long IDUfDestino { get; set; }
        public long IDSafra { get; set; }
        public bool Troca { get; set; }
        public DateTime? DataBaseFixaParaCondicao { get; set; }
        public long IDParceiro { get; set; }
        public long? IDPVCampanhaTroca { get; set; }
        public long IDFilialCentroDistribuicao { get; set; }
        public long IDProdutoChassi { get; set; }
        public long IDFilialEntrega { get; set; }
        public bool RestrigirApenasUmaTabelaDePreco { get; set; }
        public string IDsTipoParceiro { get; set; }
        public long IDPVTabelaPreco { get; set; }
        public decimal? IDsAreaDeNegocio { get; set; }
    }
}
