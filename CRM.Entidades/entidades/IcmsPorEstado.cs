using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ICMSPORESTADO")]
    public class IcmsPorEstado : SyncEntity
    {
        [Key] [Column("IDICMSPORESTADO")]
        public long IDIcmsPorEstado { get; set; }
    }
}
