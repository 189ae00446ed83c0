namespace com.pelnedex.crm.domain.variaveisparaplanoinsumo
{
    public class VariaveisParaPlanoInsumo
    {
    }
}
