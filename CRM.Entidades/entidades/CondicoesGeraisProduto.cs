using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONDICOESGERAISPRODUTO")]
    public class CondicoesGeraisProduto : SyncEntity
    {
        [Key] [Column("IDCONDICOESGERAISPRODUTO")]
        public long IDCondicoesGeraisProduto { get; set; }
        [Column("CONDICOESGERAISDEVENDAPRODUTO")]
        public string CondicoesGeraisDeVendaProduto { get; set; }
        [NotMapped]
        public long IDProduto { get; set; }
    }
}
