using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FREQUENCIADEATIVIDADES")]
    public class FrequenciaDeAtividades : SyncEntity
    {
        [Key] [Column("IDFREQUENCIADEATIVIDADES")]
        public long IDFrequenciaDeAtividades { get; set; }
    }
}
