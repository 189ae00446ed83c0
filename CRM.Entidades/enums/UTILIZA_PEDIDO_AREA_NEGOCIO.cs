namespace CRM.Entidades.enums
{
    public enum UTILIZA_PEDIDO_AREA_NEGOCIO
    {
        Utiliza = 1,
        NaoUtiliza = 0,
        SIM = 1,
        NAO = 0
    }
}
