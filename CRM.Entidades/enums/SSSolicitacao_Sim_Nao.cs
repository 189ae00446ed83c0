namespace CRM.Entidades.enums
{
    public enum SSSolicitacao_Sim_Nao
    {
        Nao = 0,
        Sim = 1
    }
}
