using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADEFILIAL")]
    public class FluxoDeAtividadeFilial : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEFILIAL")]
        public long IDFluxoDeAtividadeFilial { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDFLUXODEATIVIDADE")]
        public long? IDFluxoDeAtividade { get; set; }
    }
}
