/*
 * Four axis directions numbered 0 to 3, going southwest, northwest, northeast, southeast.
 */
namespace com.pelnedex.crm.utils.maps
{
    public enum DirecaoDoEixo
    {
        Sudoeste = 0,
        Noroeste = 1,
        Nordeste = 2,
        Sudeste = 3,
    }
}
