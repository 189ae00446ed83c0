namespace CRM.Entidades.enums
{
    /// <summary>Whether a deal type asks for an exchange rate and a commission on the order.</summary>
    public enum PVCambioEComissao
    {
        NaoHabilitado = 0,
        Habilitado = 1
    }
}
