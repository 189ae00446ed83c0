namespace CRM.Entidades.enums
{
    /// <summary>
    /// Situation of an order block's approval, as the rows of the approval-situation table
    /// number them (the older data stack's enum holds the same values).
    /// </summary>
    public enum PedidoVendaBloqueioAprovacaoSituacao
    {
        Pendente = 0,
        Aceito = 1,
        Aprovado = 2,
        Reprovado = 3
    }
}
