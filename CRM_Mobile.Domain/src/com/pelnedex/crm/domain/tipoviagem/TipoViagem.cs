using SQLite;

namespace com.pelnedex.crm.domain.tipoviagem
{
    /// <summary>
    /// Kind of trip and what it requires before it can be closed.
    /// </summary>
    [Table("TIPODEVIAGEM")]
    public class TipoViagem
    {
        [PrimaryKey, Column("IDTIPODEVIAGEM")]
        public long idTipoViagem { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("REQUERCOMPLEMENTO")]
        public bool requerComplemento { get; set; }

        [Column("REQUERPREAPROVACAO")]
        public bool requerPreAprovacao { get; set; }

        [Column("REQUERSERVICOATENDIMENTO")]
        public bool requerServicoAtendimento { get; set; }

        [Column("IDGRUPOEMPRESARIAL")]
        public long? idGrupoEmpresarial { get; set; }

        [Column("ATIVO")]
        public bool? ativo { get; set; }

        public override string ToString() => descricao;
    }
}
