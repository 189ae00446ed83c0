namespace CRM.Entidades.container.AprovacaoReembolsoDespesas
{
    public enum RegistroAtivo
    {
        Inativo = 0,
        Ativo = 1
    }
}
