namespace CRM.Entidades.EnumDescription
{
    /// <summary>
    /// One enum member as a picker item: its integer value and its description.
    /// </summary>
    public class EnumValues
    {
        public int ID { get; set; }
        public string Descricao { get; set; }

        public override string ToString()
        {
            return Descricao;
        }
    }
}
