namespace CRM.Entidades.enums
{
    public enum FormatoParceirosGrupoEnum
    {
        PORLOCALGRUPO
    }
}
