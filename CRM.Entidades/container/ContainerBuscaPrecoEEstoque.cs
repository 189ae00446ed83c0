using CRM.Entidades.entidades;
using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaPrecoEEstoque
    {
        public long? IDUFDestino { get; set; }
        public UnidadeFederativa UFDestinoEntidade { get; set; }
        public decimal EstoqueReal { get; set; }
        public decimal SaidaPrevistaReal { get; set; }
        public decimal? SaldoFisicoReal { get; set; }
        public string Chassi_Mensagem { get; set; }
        public DateTime? DataAtualizacao { get; set; }
        public string EstoqueCiclo { get; set; }
        public PVTipoDeNegociacao PVTipoDeNegociacaoEntidade { get; set; }
        public string Grupo { get; set; }
        public string Marca { get; set; }
        public string Linha { get; set; }
        public string Familia { get; set; }
        public string ClasseDeProduto { get; set; }
        public string Produto { get; set; }
        public string PVTabelaPreco { get; set; }
        public string Filial { get; set; }
        public decimal ValorUnitario { get; set; }
        public decimal? ValorUnitarioNaoSocio { get; set; }
        public decimal? Quantidade { get; set; }
        public decimal? SaidaPrevista { get; set; }
        public decimal? SaldoDisponivelFisico { get; set; }
        public decimal? PorcentagemDescontoMaximoTabelaPrecoItem { get; set; }
        public string RetornoConsultaPreco { get; set; }
    }
}
