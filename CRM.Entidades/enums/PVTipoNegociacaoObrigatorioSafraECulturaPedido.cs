namespace CRM.Entidades.enums
{
    public enum PVTipoNegociacaoObrigatorioSafraECulturaPedido
    {
        Obrigatorio,
        Desabilitar,
        Sempre,
        SomenteQdoProdutoRequerSafra,
        NaoObrigatorios,
        IdenticosNoPedido,
        NaoDigitar,
        NaoObrigatoriosHabilitadosEeditaveis
    }
}
