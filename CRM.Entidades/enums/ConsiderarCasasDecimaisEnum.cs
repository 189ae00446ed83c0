namespace CRM.Entidades.enums
{
    public enum ConsiderarCasasDecimaisEnum
    {
        SomenteNaPosicaoDoPedidoDasOpcoesSemValorUnitario
    }
}
