using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PULVERIZACAONOVAASSINATURA")]
    public class PulverizacaoNovaAssinatura : SyncEntity
    {
        [Key] [Column("IDPULVERIZACAONOVAASSINATURA")]
        public long IDPulverizacaoNovaAssinatura { get; set; }
        [Column("ASSINATURA")]
        public byte[] Assinatura { get; set; }
        [Column("IDPULVERIZACAONOVA")]
        public long IDPulverizacaoNova { get; set; }
        [Column("TIPOASSINATURA")]
        public PulverizacaoNovaImagemEnum? TipoAssinatura { get; set; }
    }
}
