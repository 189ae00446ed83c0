using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOTIPODEVIAGEM")]
    public class Usuariotipodeviagem : SyncEntity
    {
        [Key] [Column("IDUSUARIOTIPODEVIAGEM")]
        public long IDUsuariotipodeviagem { get; set; }
        [Column("FIMVIGENCIA")]
        public string FimVigencia { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDTIPODEVIAGEM")]
        public long? Idtipodeviagem { get; set; }
        [Column("INICIOVIGENCIA")]
        public string InicioVigencia { get; set; }
        [Column("UTV")]
        public string Utv { get; set; }
    }
}
