namespace CRM.Entidades.enums
{
    public enum PVObservacaoEnum
    {
        Step1,
        Step2
    }
}
