using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaProdutoParametro
    {
        public long IDFilial { get; set; }
        public long IDUsuario { get; set; }
        public long IDClasseDeProduto { get; set; }
        public bool BuscaProdutosDeClasseInferiores { get; set; }
        public string ChaveBusca { get; set; }
        public long IDMoeda { get; set; }
        public long? IDFilialCadastro { get; set; }
        public long? IDClasseProduto { get; set; }
        public string Restricoes { get; set; }
        public SolicitanteOrigem SolicitanteOrigem { get; set; }
        public string PedidoOuCotacao { get; set; }
        public long IDUsuarioVendedor { get; set; }
        public DateTime DataVenda { get; set; }
        public string ApenasVinculadoCliente { get; set; }
        public string ApenasVinculadoUsuario { get; set; }
        public string ApenasVinculadoSafra { get; set; }
        public long IDPVConfiguradorTipoNegociacao { get; set; }
        public long? IDLocalFaturamento { get; set; }
        public bool TipoNegociacaoTroca { get; set; }
        public long IDUfDestino { get; set; }
        public long IDLocalDeRecebimento { get; set; }
        public long IDFilialCentroDistribuicao { get; set; }
        public DateTime? DataBaseFixaParaCondicao { get; set; }
        public long IDParceiro { get; set; }
        public long IDTipoNegociacao { get; set; }
        public bool GerandoCotacaoAutomaticaPedidoFilhoTroca { get; set; }
        public bool SalvarRestricoes { get; set; }
        public List<PVCampanhaTrocaItemTroca> ItensTroca { get; set; }
        public int PaginadorFinal { get; set; }
        public int PaginadorInicio { get; set; }
        public string TotalPedido { get; set; }
        public long? IDSafra { get; set; }
        public long IDSugestoesVendaConfiguracao { get; set; }
        public long IDTabelaPreco { get; set; }
        public long IDFilialEntrega { get; set; }
        public long? IDCondicaoPagamento { get; set; }
        public long IDUnidadeFatorGerencial { get; set; }
        public long? IDProdutoSuperior { get; set; }
        public bool SomenteComProdutoSuperior { get; set; }
        public long IdGrupoEmpresarial { get; set; }
        public bool BuscaProdutoSemPreco { get; set; }
        public bool Ativo { get; set; }
        public bool ComClasseAtiva { get; set; }
        public List<long> ListIDsClasseDeProdutosInferiores { get; set; }
        public List<long> ListIDsProdutos { get; set; }
        public int? IDPVTabelaPreco { get; set; }
        public int? IDPVCondicaoPagamento { get; set; }
        public long? IDPVCampanhaTroca { get; set; }
        public long? IDProduto { get; set; }
        public long? IDPotencialNivelTecnologico { get; set; }
        public long? IDRegistrante { get; set; }
        public DateTime? DataBaseAux { get; set; }
        public bool? PermiteVencimentoSuperiorTabela { get; set; }
        public DateTime? DataVencimento { get; set; }
        public long? IDUFDestino { get; set; }
        public bool UtilizaHierarquiaWeb { get; set; }
        public bool? Troca { get; set; }
        public long? IDPVMoeda { get; set; }
        public bool? Maquinario { get; set; }
        public bool IncluirClassesDoProduto { get; set; }
        public bool ValidaExistenciaDeProdutoNaFilial { get; set; }
        public bool BuscaProdutoSemUsuario { get; set; }
    }
}
