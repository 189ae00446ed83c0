using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOCENTRODECUSTO")]
    public class Usuariocentrodecusto : SyncEntity
    {
        [Key] [Column("IDUSUARIOCENTRODECUSTO")]
        public long IDUsuariocentrodecusto { get; set; }
    }
}
