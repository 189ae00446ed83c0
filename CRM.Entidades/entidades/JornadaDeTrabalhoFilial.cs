using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("JORNADADETRABALHOFILIAL")]
    public class JornadaDeTrabalhoFilial : SyncEntity
    {
        [Key] [Column("IDJORNADADETRABALHOFILIAL")]
        public long IDJornadaDeTrabalhoFilial { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDJORNADADETRABALHO")]
        public long? IDJornadaDeTrabalho { get; set; }
    }
}
