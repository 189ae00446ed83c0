using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPOOPERACAO")]
    public class TipoOperacao : SyncEntity
    {
        [Key] [Column("IDTIPOOPERACAO")]
        public long IDTipoOperacao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
