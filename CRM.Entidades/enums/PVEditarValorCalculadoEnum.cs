namespace CRM.Entidades.enums
{
    public enum PVEditarValorCalculadoEnum
    {
        NaoEditavel,
        Editar
    }
}
