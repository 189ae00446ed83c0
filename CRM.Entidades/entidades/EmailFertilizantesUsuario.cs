using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EMAILFERTILIZANTESUSUARIO")]
    public class EmailFertilizantesUsuario : SyncEntity
    {
        [Key] [Column("IDEMAILFERTILIZANTESUSUARIO")]
        public long IDEmailFertilizantesUsuario { get; set; }
    }
}
