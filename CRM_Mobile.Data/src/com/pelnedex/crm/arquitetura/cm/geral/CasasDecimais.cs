/*
 * Counts of decimal places, zero to five, each valued at its own count.
 */
namespace com.pelnedex.crm.arquitetura.cm.geral
{
    public enum CasasDecimais
    {
        ZERO = 0,
        UM = 1,
        DOIS = 2,
        TRES = 3,
        QUATRO = 4,
        CINCO = 5
    }
}
