namespace CRM.Entidades.enums
{
    public enum ModeloEspecieResumido
    {
        EspecieEGrupo
    }
}
