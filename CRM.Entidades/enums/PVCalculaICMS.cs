namespace CRM.Entidades.enums
{
    public enum PVCalculaICMS
    {
        NaoCalcular
    }
}
