using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONSENTIMENTOLGPD")]
    public class ConsentimentoLGPD : SyncEntity
    {
        [Key] [Column("IDCONSENTIMENTOLGPD")]
        public long IdConsentimentoLGPD { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDCONTATO")]
        public long? IDContato { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [NotMapped]
        public long IdUsuarioCadastro { get; set; }
    }
}
