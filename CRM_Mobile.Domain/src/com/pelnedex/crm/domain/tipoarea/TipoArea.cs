using SQLite;

namespace com.pelnedex.crm.domain.tipoarea
{
    /// <summary>
    /// Kind of field area (TIPODEAREA).
    /// </summary>
    [Table("TIPODEAREA")]
    public class TipoArea
    {
        [PrimaryKey, Column("IDTIPODEAREA")]
        public long idTipoArea { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("IDGRUPOEMPRESARIAL")]
        public long? idGrupoEmpresarial { get; set; }

        [Column("AREAALOCACAOREBANHO")]
        public bool? areaAlocacaoRebanho { get; set; }
    }
}
