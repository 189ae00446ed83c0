using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPOANIMAL")]
    public class TipoAnimal : SyncEntity
    {
        [Key] [Column("IDTIPOANIMAL")]
        public long IDTipoAnimal { get; set; }
        [Column("CODIGO")]
        public decimal Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
