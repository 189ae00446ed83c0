using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("STATUSCOTACAO")]
    public class StatusCotacao : SyncEntity
    {
        [Key] [Column("IDSTATUSCOTACAO")]
        public long IDStatusCotacao { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("SIGLA")]
        public string Sigla { get; set; }
    }
}
