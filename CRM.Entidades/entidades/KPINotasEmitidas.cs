using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("KPINOTASEMITIDAS")]
    public class KPINotasEmitidas : SyncEntity
    {
        [Key] [Column("IDKPINOTASEMITIDAS")]
        public long IDKPINotasEmitidas { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        /// <summary>The day of the user's invoiced total.</summary>
        [Column("DATA")]
        public System.DateTime? Data { get; set; }
        /// <summary>The user's invoiced value of the day (returns subtracted).</summary>
        [Column("VALOR")]
        public decimal? Valor { get; set; }
    }
}
