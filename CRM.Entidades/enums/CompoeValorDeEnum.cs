namespace CRM.Entidades.enums
{
    public enum CompoeValorDeEnum
    {
        NaoCompoeValorEntrada
    }
}
