using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EMAILFERTILIZANTESUSUARIO")]
    public class EmailFertilizantesUsuario : SyncEntity
    {
        [Key] [Column("IDEMAILFERTILIZANTESUSUARIO")]
        public long IDEmailFertilizantesUsuario { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDEMAILFERTILIZANTES")]
        public long? IDEmailFertilizantes { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
