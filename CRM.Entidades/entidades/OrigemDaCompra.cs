using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ORIGEMDACOMPRA")]
    public class OrigemDaCompra : SyncEntity
    {
        [Key] [Column("IDORIGEMDACOMPRA")]
        public long IdOrigemDaCompra { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
