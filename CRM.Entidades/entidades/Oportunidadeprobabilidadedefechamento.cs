using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADEPROBABILIDADEDEFECHAMENTO")]
    public class Oportunidadeprobabilidadedefechamento : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO")]
        public long IDOportunidadeprobabilidadedefechamento { get; set; }
    }
}
