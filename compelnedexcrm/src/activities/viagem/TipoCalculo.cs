/*
 * Three enums: the calculation mode (exchange, value, quantity, total) and the percentage-or-value
 * choices for EnumModoRateioDespesa and EnumModoLeiDoBemDespesa.
 */
namespace com.pelnedex.crm.activities.viagem
{
    public enum EnumModoCalculo
    {
        CAMBIO = 0,
        VALOR = 1,
        QUANTIDADE = 2,
        TOTAL = 3,
    }

    public enum EnumModoRateioDespesa
    {
        PERCENTUAL = 0,
        VALOR = 1,
    }

    public enum EnumModoLeiDoBemDespesa
    {
        PERCENTUAL = 0,
        VALOR = 1,
    }

}
