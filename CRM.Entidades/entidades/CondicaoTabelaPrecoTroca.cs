using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONDICAOTABELAPRECOTROCA")]
    public class CondicaoTabelaPrecoTroca : SyncEntity
    {
        [Key] [Column("IDCONDICAOTABELAPRECOTROCA")]
        public long IDCondicaoTabelaPrecoTroca { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("IDCONDICAOTABELAPRECO")]
        public long? IDCondicaoTabelaPreco { get; set; }
        [Column("IDCULTURA")]
        public long? IDCultura { get; set; }
        /// <summary>The crop's name, read with the row (CULTURA.DESCRICAO).</summary>
        [NotMapped]
        public string Descricao { get; set; }
        [NotMapped]
        public Cultura CulturaEntidade { get; set; }
    }
}
