namespace CRM.Entidades.entidades
{
    public class InformationSchemaTriggers
    {
        public string Event_Object_Table { get; set; }
        public string Trigger_Name { get; set; }
    }
}
