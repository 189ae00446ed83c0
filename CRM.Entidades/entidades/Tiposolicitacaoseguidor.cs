using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPOSOLICITACAOSEGUIDOR")]
    public class Tiposolicitacaoseguidor : SyncEntity
    {
        [Key] [Column("IDTIPOSOLICITACAOSEGUIDOR")]
        public long IDTiposolicitacaoseguidor { get; set; }
        [Column("FEEDBACK")]
        public string Feedback { get; set; }
        [Column("IDTIPOSOLICITACAO")]
        public long? IDTipoSolicitacao { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
