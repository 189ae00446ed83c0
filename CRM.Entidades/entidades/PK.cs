namespace CRM.Entidades.entidades
{
    public class PK
    {
        public PragmaTableInfo PragmaTableInfo { get; set; }
        public string TableName { get; set; }
    }
}
