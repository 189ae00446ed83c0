/*
 * Two orders for walking a grid cell's points: clockwise or counterclockwise.
 */
namespace com.pelnedex.crm.utils.maps
{
    public enum SentidoPontosGridCell
    {
        Horario,
        AntiHorario,
    }
}
