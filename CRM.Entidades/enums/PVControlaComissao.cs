namespace CRM.Entidades.enums
{
    public enum PVControlaComissao
    {
        Off,
        PorItem,
        NaoControlaComissao,
        ValorESeletor
    }
}
