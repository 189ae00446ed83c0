using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TABELACOMISSAOFAIXAITEM")]
    public class TabelaComissaoFaixaItem : SyncEntity
    {
        [Key] [Column("IDTABELACOMISSAOFAIXAITEM")]
        public long IDTabelaComissaoFaixaItem { get; set; }
        [Column("DESCONTOFINAL")]
        public decimal Descontofinal { get; set; }
        [Column("DESCONTOINICIAL")]
        public decimal Descontoinicial { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("IDTABELACOMISSAOFAIXA")]
        public long? IDTabelaComissaoFaixa { get; set; }
        [Column("PERCOMISSAO")]
        public decimal Percomissao { get; set; }
        [Column("PERMAXCOMISSAO")]
        public string Permaxcomissao { get; set; }
        [Column("TIPOFAIXA")]
        public int TipoFaixa { get; set; }
        [Column("VOLUMEFINAL")]
        public decimal Volumefinal { get; set; }
        [Column("VOLUMEINICIAL")]
        public decimal Volumeinicial { get; set; }
    }
}
