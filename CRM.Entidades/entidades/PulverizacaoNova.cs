using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PULVERIZACAONOVA")]
    public class PulverizacaoNova : SyncEntity
    {
        [Key] [Column("IDPULVERIZACAONOVA")]
        public long IDPulverizacaoNova { get; set; }
        [NotMapped]
        public Cultura CulturaEntidade { get; set; }
        [NotMapped]
        public Propriedade PropriedadeEntidade { get; set; }
        [NotMapped]
        public Variedade VariedadeEntidade { get; set; }
    }
}
