using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EMAILFERTILIZANTESEMAIL")]
    public class EmailFertilizantesEmail : SyncEntity
    {
        [Key] [Column("IDEMAILFERTILIZANTESEMAIL")]
        public long IDEmailFertilizantesEmail { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDEMAILFERTILIZANTES")]
        public long? IDEmailFertilizantes { get; set; }
        /// <summary>Extra address of the setup, as the branch recipients query reads it.</summary>
        [NotMapped]
        public string Email { get; set; }
        /// <summary>E-mail of a user of the setup, as the branch recipients query reads it.</summary>
        [NotMapped]
        public string EmailUsuarios { get; set; }
    }
}
