using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FREQUENCIADEATIVIDADESPRODUTO")]
    public class FrequenciaDeAtividadesProduto : SyncEntity
    {
        [Key] [Column("IDFREQUENCIADEATIVIDADESPRODUTO")]
        public long IDFrequenciaDeAtividadesProduto { get; set; }
    }
}
