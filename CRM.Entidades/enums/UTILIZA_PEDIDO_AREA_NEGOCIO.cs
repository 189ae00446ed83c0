namespace CRM.Entidades.enums
{
    public enum UTILIZA_PEDIDO_AREA_NEGOCIO
    {
        Utiliza,
        NaoUtiliza,
        SIM,
        NAO
    }
}
