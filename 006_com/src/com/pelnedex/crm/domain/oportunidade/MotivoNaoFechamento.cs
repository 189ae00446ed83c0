namespace com.pelnedex.crm.domain.oportunidade
{
    public class MotivoNaoFechamento
    {
    }
}
