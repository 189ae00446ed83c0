namespace CRM.Entidades.enums
{
    public enum EscoamentoParceitoStatus
    {
        Aberto,
        Finalizado
    }
}
