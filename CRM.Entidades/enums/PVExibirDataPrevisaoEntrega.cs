namespace CRM.Entidades.enums
{
    public enum PVExibirDataPrevisaoEntrega
    {
        Configurador,
        Itens,
        PVEXIBIRDATAPREVENTREGA_DATA_DO_PEDIDO,
        PVEXIBIRDATAPREVENTREGA_DATA_FINAL_ENTREGA
    }
}
