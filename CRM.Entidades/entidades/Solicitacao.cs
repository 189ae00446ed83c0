using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAO")]
    public class Solicitacao : SyncEntity
    {
        [Key] [Column("IDSOLICITACAO")]
        public long IDSolicitacao { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
    }
}
