using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Stage of a sales funnel, in order.
    /// </summary>
    [Table("OPORTUNIDADE_FUNIL_ETAPA")]
    public class Oportunidade_Funil_Etapa
    {
        [PrimaryKey, Column("IDOPORTUNIDADE_FUNIL_ETAPA")]
        public long IDOportunidade_Funil_Etapa { get; set; }

        [Column("IDOPORTUNIDADE_FUNIL")]
        public long? IDOportunidade_Funil { get; set; }

        [Column("NOME")]
        public string Nome { get; set; }

        [Column("ORDEM")]
        public int? Ordem { get; set; }

        [Column("INICIO")]
        public decimal? Inicio { get; set; }

        [Column("TERMINO")]
        public decimal? Termino { get; set; }

        [Column("CORFAROL")]
        public string CorFarol { get; set; }

        [Column("IDOPORTUNIDADETERMOMETRO")]
        public long? IDOportunidadeTermometro { get; set; }

        [Column("PERMITEALTERARSITUACAOPARAEXCLUIDA")]
        public bool PermiteAlterarSituacaoParaExcluida { get; set; }

        [Column("DIASTOLERANCIA")]
        public int? diasTolerancia { get; set; }
    }
}
