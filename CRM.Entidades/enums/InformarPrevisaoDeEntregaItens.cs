namespace CRM.Entidades.enums
{
    public enum InformarPrevisaoDeEntregaItens
    {
        Sim,
        Configurador,
        IGUAL,
        Detalhada
    }
}
