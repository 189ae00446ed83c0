using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SERVICEEMAILANEXO")]
    public class ServiceEmailAnexo : SyncEntity
    {
        [Key] [Column("IDSERVICEEMAILANEXO")]
        public long IDServiceEmailAnexo { get; set; }
    }
}
