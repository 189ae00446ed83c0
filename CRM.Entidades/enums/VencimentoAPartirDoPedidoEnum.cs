namespace CRM.Entidades.enums
{
    public enum VencimentoAPartirDoPedidoEnum
    {
        NaoPreencher,
        PARCEIRO,
        CONDICAO_NEGOCIACAO,
        Desabilitado,
        Obrigatorio
    }
}
