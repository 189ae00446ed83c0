using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("JORNADADETRABALHOPOSTOSDETRABALHO")]
    public class JornadaDeTrabalhoPostosDeTrabalho : SyncEntity
    {
        [Key] [Column("IDJORNADADETRABALHOPOSTOSDETRABALHO")]
        public long IDJornadaDeTrabalhoPostosDeTrabalho { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDJORNADADETRABALHO")]
        public long? IDJornadaDeTrabalho { get; set; }
        [Column("IDPOSTODETRABALHO")]
        public long? IDPostoDeTrabalho { get; set; }
    }
}
