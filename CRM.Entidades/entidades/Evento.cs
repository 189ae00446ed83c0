using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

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
        [Column("LOCALEVENTO")]
        public string LocalEvento { get; set; }
        [Column("STATUSDESCRICAO")]
        public int StatusDescricao { get; set; }
        [Column("TOTALCONFIRMADOS")]
        public decimal TotalConfirmados { get; set; }
        [Column("TOTALCONVIDADOS")]
        public decimal TotalConvidados { get; set; }
        [NotMapped]
        public object VisibilidadeSeletor { get; set; }
    }
}
