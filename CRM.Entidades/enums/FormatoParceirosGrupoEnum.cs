namespace CRM.Entidades.enums
{
    public enum FormatoParceirosGrupoEnum
    {
        PORLOCALGRUPO,
        /// <summary>The partner's groups whatever the place (GrupoDeCompraParceiroDAO filters by place only for PORLOCALGRUPO).</summary>
        PORPARCEIROGRUPO
    }
}
