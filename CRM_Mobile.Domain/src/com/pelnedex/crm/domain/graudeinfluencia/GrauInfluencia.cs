/*
 * Maps one GrauInfluencia row with id, numeric code, description, ERP key and active value;
 * ToString returns the description.
 */
using SQLite;

namespace com.pelnedex.crm.domain.graudeinfluencia
{
    public class GrauInfluencia
    {
        [ColumnAttribute("IDGRAUDEINFLUENCIA")]
        public long idGrauInfluencia { get; set; }

        [ColumnAttribute("CODIGO")]
        public decimal codigo { get; set; }

        [ColumnAttribute("DESCRICAO")]
        public string descricao { get; set; }

        [ColumnAttribute("CHAVEERP")]
        public string chaveerp { get; set; }

        /// <summary>
        /// ativo is a decimal, not a bool, so it must be compared as a number.
        /// </summary>
        [ColumnAttribute("ATIVO")]
        public decimal ativo { get; set; }

        public override string ToString()
        {
            return descricao;
        }
    }
}
