namespace CRM.Entidades.enums
{
    public enum PVPedidoSituacaoEnum
    {
        Pendente,
        AguardandoAprovacaoFrete,
        AguardandoAprovacaoEmitente
    }
}
