namespace CRM.Entidades.enums
{
    public enum FluxoDeAtividadeEtapaAtividadeModulo
    {
        Vistoria,
        ATENDIMENTO
    }
}
