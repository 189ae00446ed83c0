namespace CRM.Entidades.enums
{
    public enum TipoProduto
    {
        TRATAMENTO_AGREGADO
    }
}
