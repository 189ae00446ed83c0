namespace CRM.Entidades.enums
{
    public enum PVSolicitarValorSinal
    {
        Sim
    }
}
