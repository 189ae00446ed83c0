namespace CRM.Entidades.enums
{
    public enum EnumTabelaDePrecoFreteUsada
    {
        TabelaGrupoRemessa
    }
}
