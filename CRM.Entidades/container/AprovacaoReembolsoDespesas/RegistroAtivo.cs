namespace CRM.Entidades.container.AprovacaoReembolsoDespesas
{
    public enum RegistroAtivo
    {
    }
}
