namespace com.pelnedex.crm.domain.parceiro
{
    /// <summary>
    /// Column names of the PARCEIRO table, for SQL written outside the entity.
    /// </summary>
    public static class ParceiroEntity
    {
        public static class Columns
        {
            public const string IDLOCALPADRAO = "IDLOCALPADRAO";
        }
    }
}
