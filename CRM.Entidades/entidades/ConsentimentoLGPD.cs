using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONSENTIMENTOLGPD")]
    public class ConsentimentoLGPD : SyncEntity
    {
        [Key] [Column("IDCONSENTIMENTOLGPD")]
        public long IdConsentimentoLGPD { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IdUsuarioCadastro { get; set; }
    }
}
