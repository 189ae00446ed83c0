namespace CRM.Entidades.enums
{
    public enum ExibirSemaforoPor
    {
        Goal,
        ClasseDeProduto,
        TabelaDePreco,
        TabelaDePrecoEClasse,
        Produto,
        Classe,
        TabelaPreco,
        TabelaPrecoClasse
    }
}
