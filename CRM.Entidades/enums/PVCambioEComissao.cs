namespace CRM.Entidades.enums
{
    public enum PVCambioEComissao
    {
        NaoHabilitado
    }
}
