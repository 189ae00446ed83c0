using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AUSENCIASPREVISTASPOSTODETRABALHO")]
    public class AusenciasPrevistasPostoDeTrabalho : SyncEntity
    {
        [Key] [Column("IDAUSENCIASPREVISTASPOSTODETRABALHO")]
        public long IDAusenciasPrevistasPostoDeTrabalho { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDPOSTODETRABALHO")]
        public long? IDPostoDeTrabalho { get; set; }
        [Column("MOTIVO")]
        public string Motivo { get; set; }
    }
}
