using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MAPASOLICITACAO")]
    public class MapaSolicitacao : SyncEntity
    {
        [Key] [Column("IDMAPASOLICITACAO")]
        public long IDMapaSolicitacao { get; set; }
        [Column("DATAAVALIACAO")]
        public DateTime? DataAvaliacao { get; set; }
        [Column("IDCONTRATOMONITORAMENTOTALHAOFISICO")]
        public long? IDContratoMonitoramentoTalhaoFisico { get; set; }
    }
}
