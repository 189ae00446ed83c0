using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("JORNADADETRABALHOTURNOSDETRABALHO")]
    public class JornadaDeTrabalhoTurnosDeTrabalho : SyncEntity
    {
        [Key] [Column("IDJORNADADETRABALHOTURNOSDETRABALHO")]
        public long IDJornadaDeTrabalhoTurnosDeTrabalho { get; set; }
        [Column("DOMINGO")]
        public bool Domingo { get; set; }
        [Column("HORAENTRADA")]
        public DateTime HoraEntrada { get; set; }
        [NotMapped]
        public DateTime HoraSaida { get; set; }
        [Column("IDJORNADADETRABALHO")]
        public long? IDJornadaDeTrabalho { get; set; }
        [Column("QUARTA")]
        public bool Quarta { get; set; }
        [Column("QUINTA")]
        public bool Quinta { get; set; }
        [Column("SABADO")]
        public bool Sabado { get; set; }
        [Column("SEGUNDA")]
        public bool Segunda { get; set; }
        [Column("SEXTA")]
        public bool Sexta { get; set; }
        [Column("TERCA")]
        public bool Terca { get; set; }
        [Column("TURNOSJORNADADETRABALHO")]
        public string TurnosJornadaDeTrabalho { get; set; }
    }
}
