namespace CRM.Entidades.container.AprovacaoReembolsoDespesas
{
    public enum EnumTipoAprovacaoMarketing
    {
        REEMBOLSO
    }
}
