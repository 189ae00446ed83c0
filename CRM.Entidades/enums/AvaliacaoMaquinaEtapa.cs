namespace CRM.Entidades.enums
{
    /// <summary>
    /// AVALIACAOMAQUINAAPLICADA.IDETAPA: 1 technical, 2 commercial, 3 financial evaluation.
    /// </summary>
    public enum AvaliacaoMaquinaEtapa
    {
        Lead = 1,
        Orcamento = 2,
        Venda = 3
    }
}
