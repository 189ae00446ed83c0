namespace com.pelnedex.crm.utils.enuns
{
    public enum DCAmbiente
    {
        Web = 0, 
        Mobile = 1,
        Todos = 2,
        WinPhone = 3,
        Android = 4,
        Iphone = 5
    }
}
