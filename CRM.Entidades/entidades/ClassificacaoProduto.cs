using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CLASSIFICACAOPRODUTO")]
    public class ClassificacaoProduto : SyncEntity
    {
        [Key] [Column("IDCLASSIFICACAOPRODUTO")]
        public long IDClassificacaoProduto { get; set; }
    }
}
