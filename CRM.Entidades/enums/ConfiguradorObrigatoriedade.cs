namespace CRM.Entidades.enums
{
    public enum ConfiguradorObrigatoriedade
    {
        OportunidadeProduto,
        OportunidadeValor,
        OportunidadeContato,
        OportunidadeLocal,
        OportunidadeOrigem,
        OportunidadeProbabilidadeDeFechamento,
        Revenda,
        VendedorRevenda,
        TelefoneVendedorRevenda,
        OportunidadeDataFechamentoEsperada
    }
}
