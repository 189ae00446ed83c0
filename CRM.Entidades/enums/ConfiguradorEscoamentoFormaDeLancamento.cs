namespace CRM.Entidades.enums
{
    public enum ConfiguradorEscoamentoFormaDeLancamento
    {
        Quantidade,
        Valor,
        Ambos,
        QuantidadeOuValor,
        ValorEQuantidade,
        ValorPorVencimento,
        ValorTotal
    }
}
