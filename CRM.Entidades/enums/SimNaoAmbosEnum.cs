namespace CRM.Entidades.enums
{
    public enum SimNaoAmbosEnum
    {
        Nao,
        Sim
    }
}
