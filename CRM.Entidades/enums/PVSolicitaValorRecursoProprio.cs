namespace CRM.Entidades.enums
{
    public enum PVSolicitaValorRecursoProprio
    {
        Sim
    }
}
