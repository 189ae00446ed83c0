using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SERVICOATENDIMENTOIMAGEM")]
    public class Servicoatendimentoimagem : SyncEntity
    {
        [Key] [Column("IDSERVICOATENDIMENTOIMAGEM")]
        public long IDServicoatendimentoimagem { get; set; }
    }
}
