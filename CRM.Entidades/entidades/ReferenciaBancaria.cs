using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REFERENCIABANCARIA")]
    public class ReferenciaBancaria : SyncEntity
    {
        [Key] [Column("IDREFERENCIABANCARIA")]
        public long IDReferenciaBancaria { get; set; }
    }
}
