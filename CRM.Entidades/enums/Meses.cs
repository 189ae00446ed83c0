namespace CRM.Entidades.enums
{
    public enum Meses
    {
        Janeiro = 1,
        Fevereiro = 2,
        Marco = 3,
        Março = 3,
        Abril = 4,
        Maio = 5,
        Junho = 6,
        Julho = 7,
        Agosto = 8,
        Setembro = 9,
        Outubro = 10,
        Novembro = 11,
        Dezembro = 12
    }
}
