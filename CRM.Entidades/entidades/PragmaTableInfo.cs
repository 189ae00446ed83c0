namespace CRM.Entidades.entidades
{
    public class PragmaTableInfo
    {
        public string name { get; set; }
        public int pk { get; set; }
    }
}
