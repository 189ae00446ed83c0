namespace CRM.Entidades.enums
{
    public enum FiltroPolivalenteDadoReferenteEnum
    {
        Parceiro,
        TipoParceiro,
        Carteira,
        AreaImovel,
        Filial,
        Estado,
        Cidade
    }
}
