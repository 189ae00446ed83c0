using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPOINDEFERIMENTOCREDITO")]
    public class TipoIndeferimentoCredito : SyncEntity
    {
        [Key] [Column("IDTIPOINDEFERIMENTOCREDITO")]
        public long IdTipoIndeferimentoCredito { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("INDEFERIDOVIABANCO")]
        public bool IndeferidoViaBanco { get; set; }
    }
}
