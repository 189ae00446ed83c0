namespace CRM.Entidades.enums
{
    public enum PermitirPedidoRepique
    {
        NaoPermitir,
        Obrigatorio
    }
}
