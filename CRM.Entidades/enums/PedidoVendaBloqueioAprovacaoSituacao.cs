namespace CRM.Entidades.enums
{
    public enum PedidoVendaBloqueioAprovacaoSituacao
    {
        Aceito,
        Aprovado,
        Pendente,
        Reprovado,
        pendente
    }
}
