namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.atendimento
{
    public class VisitasObrigatorias
    {
    }
}
