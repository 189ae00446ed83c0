namespace CRM.Entidades.enums
{
    public enum SolicicataoDeServicoTabTipo
    {
        Solicitacao,
        Servico,
        SolicitacaoPecas
    }
}
