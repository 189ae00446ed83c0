namespace CRM.Entidades.enums
{
    public enum PVCampanhaTrocaSolicitaPosicao
    {
        NaoPermitida,
        Obrigatoria
    }
}
