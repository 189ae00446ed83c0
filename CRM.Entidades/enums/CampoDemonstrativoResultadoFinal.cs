namespace CRM.Entidades.enums
{
    public enum CampoDemonstrativoResultadoFinal
    {
        Indefinido
    }
}
