using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Status an opportunity can be set to.
    /// </summary>
    [Table("OPORTUNIDADE_TIPO_STATUS")]
    public class Oportunidade_Tipo_Status
    {
        [PrimaryKey, Column("IDOPORTUNIDADE_TIPO_STATUS")]
        public long IDOportunidade_Tipo_Status { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
