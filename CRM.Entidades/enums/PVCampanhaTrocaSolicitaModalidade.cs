namespace CRM.Entidades.enums
{
    public enum PVCampanhaTrocaSolicitaModalidade
    {
        NaoPermitida,
        Obrigatoria
    }
}
