using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PRODUTOSUPORTAMONITOR")]
    public class ProdutoSuportaMonitor : SyncEntity
    {
        [Key] [Column("IDPRODUTOSUPORTAMONITOR")]
        public long IDProdutoSuportaMonitor { get; set; }
        [Column("ADAPTADO")]
        public int? Adaptado { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("IDPRODUTOMONITOR")]
        public long? IDProdutoMonitor { get; set; }
        [Column("PROCESSAMAPADEAPLICACAO")]
        public int? ProcessaMapaDeAplicacao { get; set; }
    }
}
