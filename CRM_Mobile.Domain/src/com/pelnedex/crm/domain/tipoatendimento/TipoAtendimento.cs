using SQLite;

namespace com.pelnedex.crm.domain.tipoatendimento
{
    /// <summary>
    /// Kind of visit (TIPODEATENDIMENTO) with the distance limit checked when a visit is recorded.
    /// </summary>
    [Table("TIPODEATENDIMENTO")]
    public class TipoAtendimento
    {
        [PrimaryKey, Column("IDTIPODEATENDIMENTO")]
        public long idTipoAtendimento { get; set; }

        [Column("CODIGO")]
        public string codigo { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("ATIVO")]
        public bool ativo { get; set; }

        [Column("TIPOBLOQUEIODISTANCIA")]
        public int? tipoBloqueioDistancia { get; set; }

        [Column("DISTANCIAATENDIMENTO")]
        public decimal? distanciaAtendimento { get; set; }

        [Column("BLOQUEIOCADASTRODISTANCIA")]
        public bool bloqueioCadastroDistancia { get; set; }

        [Column("VINCULOVIAGEM")]
        public bool vinculoViagem { get; set; }

        [Column("IDGRUPOEMPRESARIAL")]
        public long? idGrupoEmpresarial { get; set; }

        public override string ToString() => descricao;
    }
}
