/*
 * Listener interface whose onEvent takes an integer and returns an awaitable Task.
 */
using System.Threading.Tasks;

namespace com.pelnedex.crm.adapters.pvpedido
{
    public interface EventListener
    {
        Task onEvent(int data);
    }
}
