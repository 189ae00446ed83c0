namespace CRM.Entidades.enums
{
    public enum PVCampanhaTrocaSolicitaFreteGraoArmazem
    {
        NaoPermitida,
        Obrigatoria
    }
}
