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
        /// <summary>The text shown for the member where a value other than its description is wanted.</summary>
        public string Value { get; set; }
    }
}
