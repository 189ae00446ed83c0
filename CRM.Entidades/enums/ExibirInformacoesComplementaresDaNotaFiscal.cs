namespace CRM.Entidades.enums
{
    public enum ExibirInformacoesComplementaresDaNotaFiscal
    {
        NaoExibir,
        ExibirObrigatorio
    }
}
