namespace CRM.Entidades.enums
{
    public enum SolicitaAvalista
    {
        Sim,
        Opcional
    }
}
