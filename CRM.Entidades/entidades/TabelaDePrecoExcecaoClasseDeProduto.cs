using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TABELADEPRECOEXCECAOCLASSEDEPRODUTO")]
    public class TabelaDePrecoExcecaoClasseDeProduto : SyncEntity
    {
        [Key] [Column("IDTABELADEPRECOEXCECAOCLASSEDEPRODUTO")]
        public long IDTabelaDePrecoExcecaoClasseDeProduto { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDTABELADEPRECO")]
        public long? IDTabelaDePreco { get; set; }
        [Column("PERCENTUALACRESCIMOPOSTERGACAO")]
        public decimal? PercentualAcrescimoPostergacao { get; set; }
        [Column("PERCENTUALDESCONTOANTECIPACAO")]
        public decimal? PercentualDescontoAntecipacao { get; set; }
    }
}
