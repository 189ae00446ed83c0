namespace CRM.Entidades.enums
{
    public enum SimNaoEnum
    {
        Nao = 0,
        Sim = 1
    }
}
