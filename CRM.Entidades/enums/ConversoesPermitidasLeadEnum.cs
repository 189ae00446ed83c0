namespace CRM.Entidades.enums
{
    public enum ConversoesPermitidasLeadEnum
    {
        Prospect,
        Contato,
        SomenteParceiro,
        SomenteProspect
    }
}
