using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PAINELATENDIMENTOSATENDIMENTO")]
    public class PainelAtendimentosAtendimento : SyncEntity
    {
        [Key] [Column("IDPAINELATENDIMENTOSATENDIMENTO")]
        public long IDPainelAtendimentosAtendimento { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDJUSTIFICATIVA")]
        public long? IDJustificativa { get; set; }
        [Column("IDPVPEDIDO")]
        public long? IDPVPedido { get; set; }
        [Column("IDPAINELATENDIMENTOS")]
        public long? IDPainelAtendimentos { get; set; }
    }
}
