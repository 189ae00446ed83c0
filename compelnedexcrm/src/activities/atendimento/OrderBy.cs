/*
 * Pairs a numeric id with a text label, and its string form is just that label.
 */
namespace com.pelnedex.crm.activities.atendimento
{
    class OrderBy
    {
        public long IdOrderBy { get; set; }
        public string Label { get; set; }

        public OrderBy() { }

        public OrderBy(long IdOrderBy, string Label)
        {
            this.IdOrderBy = IdOrderBy;
            this.Label = Label;
        }

        public override string ToString()
        {
            // After the parameterless constructor Label is still null, so this returns null.
            return Label;
        }
    }
}
