using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CROQUIAREAATUACAOUSUARIO")]
    public class Croquiareaatuacaousuario : SyncEntity
    {
        [Key] [Column("IDCROQUIAREAATUACAOUSUARIO")]
        public long IDCroquiareaatuacaousuario { get; set; }
    }
}
