/*
 * Holds a single id property, idMultiSelecao, private to the class.
 */
namespace com.pelnedex.crm.domain.multiselecao
{
    public class MultiSelecao
    {
        long idMultiSelecao { get; set; }

    }
}
