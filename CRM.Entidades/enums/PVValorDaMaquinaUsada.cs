namespace CRM.Entidades.enums
{
    public enum PVValorDaMaquinaUsada
    {
        Permite,
        Sim
    }
}
