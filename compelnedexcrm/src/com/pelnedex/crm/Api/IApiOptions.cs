namespace com.pelnedex.crm.Api
{
    /// <summary>
    /// A screen whose requests go through the app's API options (PropriedadeActivity); no member is
    /// asked of it.
    /// </summary>
    public interface IApiOptions
    {
    }
}
