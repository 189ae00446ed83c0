namespace CRM.Entidades.enums
{
    public enum SolicitaAvalista
    {
        Nao = 0,
        Sim = 1,
        Opcional = 2
    }
}
