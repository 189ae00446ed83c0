namespace CRM.Entidades.enums
{
    public enum PVFreteModalidade
    {
        Peso,
        POR_QUANTIDADE,
        FOB,
        Unidade,
        Delegado1,
        SEM_FRETE,
        CobrarNotaEntrega,
        EmbutidoNoPreco,
        CIF
    }
}
