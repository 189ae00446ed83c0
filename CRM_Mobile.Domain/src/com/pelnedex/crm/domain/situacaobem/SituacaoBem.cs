/*
 * Maps a lookup row keyed by IDSITUACAOBEM through sqlite-net. ToString gives its description for
 * display.
 */
namespace com.pelnedex.crm.domain.situacaobem
{
    using SQLite;

    public class SituacaoBem
    {
        [Column("IDSITUACAOBEM"), PrimaryKey]
        public long idSituacaoBem { get; set; }

        [Column("CODIGO")]
        public int codigo { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("IDGRUPOEMPRESARIAL")]
        public string idGrupoEmpresarial { get; set; }

        /// <summary>
        /// Stored as a decimal rather than a bool, so callers compare it numerically.
        /// </summary>
        [Column("ATIVO")]
        public decimal ativo { get; set; }

        public override string ToString()
        {
            return this.descricao;
        }
    }
}
