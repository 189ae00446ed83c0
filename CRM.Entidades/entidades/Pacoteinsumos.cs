using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PACOTEINSUMOS")]
    public class Pacoteinsumos : SyncEntity
    {
        [Key] [Column("IDPACOTEINSUMOS")]
        public long IDPacoteinsumos { get; set; }
    }
}
