namespace CRM.Entidades.enums
{
    public enum PVOrcamentoRepresentanteEnum
    {
        Representante
    }
}
