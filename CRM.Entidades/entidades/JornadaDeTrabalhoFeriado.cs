/*
 * Maps one JORNADADETRABALHOFERIADO row, linking an IDCALENDARIOFERIADO value to an optional
 * IDJORNADADETRABALHO within a validity window, and derives from SyncEntity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("JORNADADETRABALHOFERIADO")]
    public class JornadaDeTrabalhoFeriado : SyncEntity
    {
        [Key] [Column("IDJORNADADETRABALHOFERIADO")]
        public long IDJornadaDeTrabalhoFeriado { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        /// <summary>
        /// Both vigency dates are nullable, so either bound of the window may be absent.
        /// </summary>
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDCALENDARIOFERIADO")]
        public long IDCalendarioFeriado { get; set; }
        /// <summary>
        /// Nullable, unlike IDCalendarioFeriado, so a row may exist without this link.
        /// </summary>
        [Column("IDJORNADADETRABALHO")]
        public long? IDJornadaDeTrabalho { get; set; }
    }
}
