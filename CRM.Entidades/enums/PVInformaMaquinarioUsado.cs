namespace CRM.Entidades.enums
{
    public enum PVInformaMaquinarioUsado
    {
        NaoInforma,
        Nao,
        NaoInformar,
        InformarDadosPorParcela
    }
}
