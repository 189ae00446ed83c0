namespace CRM.Entidades.enums
{
    public enum AvaliacaoMaquinaEtapa
    {
        Lead,
        Orcamento,
        Venda
    }
}
