using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TECNICOAGRONOMO")]
    public class Tecnicoagronomo : SyncEntity
    {
        [Key] [Column("IDTECNICOAGRONOMO")]
        public long IDTecnicoagronomo { get; set; }
    }
}
