namespace CRM.Regras.DC
{
    /// <summary>
    /// The lead a visit is being opened for, shared between screens; -1 when there is none.
    /// </summary>
    public static class DCLead
    {
        public static long IDLead { get; set; } = -1;
    }
}
