using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SERVICOATENDIMENTO")]
    public class Servicoatendimento : SyncEntity
    {
        [Key] [Column("IDSERVICOATENDIMENTO")]
        public long idservicoatendimento { get; set; }
    }
}
