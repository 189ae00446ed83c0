namespace com.pelnedex.crm.domain.time
{
    public class Time
    {
    }
}
