using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EVENTO")]
    public class Evento : SyncEntity
    {
        [Key] [Column("IDEVENTO")]
        public long IDEvento { get; set; }
        [Column("DATAHORAFIM")]
        public DateTime DataHoraFim { get; set; }
        [Column("DATAHORAINICIO")]
        public DateTime DataHoraInicio { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("LOCALEVENTO")]
        public string LocalEvento { get; set; }
        [Column("STATUSDESCRICAO")]
        public string StatusDescricao { get; set; }
        [Column("TOTALCONFIRMADOS")]
        public decimal TotalConfirmados { get; set; }
        [Column("TOTALCONVIDADOS")]
        public decimal TotalConvidados { get; set; }
        /// <summary>
        /// The event's visibility with its description, as its picker shows it. EVENTO holds no
        /// visibility on the device, so an event read from it has an empty entry (no key, no text).
        /// </summary>
        [NotMapped]
        public ItemSeletorValor VisibilidadeSeletor { get; set; } = new ItemSeletorValor(null, string.Empty);
    }
}
