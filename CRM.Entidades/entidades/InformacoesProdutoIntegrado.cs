using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("INFORMACOESPRODUTOINTEGRADO")]
    public class InformacoesProdutoIntegrado : SyncEntity
    {
        [Key] [Column("IDINFORMACOESPRODUTOINTEGRADO")]
        public long IDInformacoesProdutoIntegrado { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("INFORMACOESPRODUTO")]
        public string InformacoesProduto { get; set; }
    }
}
