namespace CRM.Entidades.enums
{
    public enum PVTipoCondicaoPagamento
    {
        PagamentoAVista,
        VencimentoFixo,
        POR_UNIDADE
    }
}
