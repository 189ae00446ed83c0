using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORNECEDOR")]
    public class Fornecedor : SyncEntity
    {
        [Key] [Column("IDFORNECEDOR")]
        public long idfornecedor { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDTIPOFORNECEDOR")]
        public long IDTipoFornecedor { get; set; }
    }
}
