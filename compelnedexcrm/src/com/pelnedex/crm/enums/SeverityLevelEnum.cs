namespace com.pelnedex.crm.enums
{
    /// <summary>Severity of an entry of the app's log.</summary>
    public enum SeverityLevelEnum
    {
        Verbose,
        Information,
        Warning,
        Error,
        Critical
    }
}
