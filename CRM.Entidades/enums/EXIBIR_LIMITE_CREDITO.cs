namespace CRM.Entidades.enums
{
    public enum EXIBIR_LIMITE_CREDITO
    {
        PorParceiro,
        PorParceiroESafra,
        PorParceiroEAreaDeNegocio
    }
}
