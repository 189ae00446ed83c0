using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PULVERIZACAONOVAPRODUTO")]
    public class PulverizacaoNovaProduto : SyncEntity
    {
        [Key] [Column("IDPULVERIZACAONOVAPRODUTO")]
        public long IDPulverizacaoNovaProduto { get; set; }
        [Column("DOSEMANUAL")]
        public decimal? DoseManual { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [Column("IDPULVERIZACAONOVA")]
        public long? IDPulverizacaoNova { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [NotMapped]
        public ProdutoCultura ProdutoCulturaEntidade { get; set; }
        [NotMapped]
        public Produto ProdutoEntidade { get; set; }
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }
    }
}
