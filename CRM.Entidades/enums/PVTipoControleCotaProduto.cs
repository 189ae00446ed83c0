namespace CRM.Entidades.enums
{
    public enum PVTipoControleCotaProduto
    {
        INDIVIDUALIZADO
    }
}
