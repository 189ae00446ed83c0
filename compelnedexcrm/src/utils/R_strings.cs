namespace com.pelnedex.crm
{
    /// <summary>The app's string resources under the short name some screens use (R_strings.x = Resource.String.x).</summary>
    public class R_strings : Resource.String
    {
    }
}
