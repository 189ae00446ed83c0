using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SISTEMAPRODUCAO")]
    public class SistemaProducao : SyncEntity
    {
        [Key] [Column("IDSISTEMAPRODUCAO")]
        public long IdSistemaProducao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
