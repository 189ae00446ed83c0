namespace CRM.Entidades.enums
{
    public enum PVCotacaoManualDoPedido
    {
        Obrigatorio,
        Opcional,
        Habilitado,
        Desabilitada,
        Obrigatoria,
        Oculta
    }
}
