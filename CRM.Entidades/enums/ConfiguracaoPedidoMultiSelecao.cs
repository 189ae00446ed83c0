namespace CRM.Entidades.enums
{
    public enum ConfiguracaoPedidoMultiSelecao
    {
        Obrigatorio,
        Ocultar,
        DeixarObrigatorio
    }
}
