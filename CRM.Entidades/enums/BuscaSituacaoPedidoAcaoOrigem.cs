namespace CRM.Entidades.enums
{
    public enum BuscaSituacaoPedidoAcaoOrigem
    {
        EVENTO_SELECAO_DE_FILIAL,
        AlterarDadosGerais
    }
}
