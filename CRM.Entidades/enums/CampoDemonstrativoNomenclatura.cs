namespace CRM.Entidades.enums
{
    public enum CampoDemonstrativoNomenclatura
    {
        Bloco,
        Produto,
        ProdutoConcorrente,
        ProdutoCampoDemonstrativoConcorrente,
        Observacao5,
        Observacao6,
        CampoDemonstrativoBotaoFinalizar
    }
}
