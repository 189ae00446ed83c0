using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FREQUENCIADEATIVIDADESDOPARCEIRO")]
    public class FrequenciaDeAtividadesDoParceiro : SyncEntity
    {
        [Key] [Column("IDFREQUENCIADEATIVIDADESDOPARCEIRO")]
        public long IDFrequenciaDeAtividadesDoParceiro { get; set; }
        [Column("ATIVIDADE")]
        public string Atividade { get; set; }
        [Column("IDLOCAL")]
        public long IDLocal { get; set; }
    }
}
