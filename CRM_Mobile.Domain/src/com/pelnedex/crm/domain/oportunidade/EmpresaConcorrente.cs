using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Competing company.
    /// </summary>
    [Table("EMPRESACONCORRENTE")]
    public class EmpresaConcorrente
    {
        [PrimaryKey, Column("IDEMPRESACONCORRENTE")]
        public long IDEmpresaConcorrente { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }

        [Column("ATIVO")]
        public bool Ativo { get; set; }
    }
}
