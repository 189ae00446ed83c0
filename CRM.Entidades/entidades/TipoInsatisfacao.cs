using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPOINSATISFACAO")]
    public class TipoInsatisfacao : SyncEntity
    {
        [Key] [Column("IDTIPOINSATISFACAO")]
        public long IdTipoInsatisfacao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
