using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ESCOAMENTOPRODUTOPERIODO")]
    public class EscoamentoProdutoPeriodo : SyncEntity
    {
        [Key] [Column("IDESCOAMENTOPRODUTOPERIODO")]
        public long IDEscoamentoProdutoPeriodo { get; set; }
        [Column("IDESCOAMENTOPRODUTO")]
        public long? IDEscoamentoProduto { get; set; }
        [Column("PERIODO")]
        public string Periodo { get; set; }
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }
        [Column("VALOR")]
        public decimal Valor { get; set; }
    }
}
