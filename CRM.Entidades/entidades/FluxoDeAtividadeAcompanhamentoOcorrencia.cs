using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADEACOMPANHAMENTOOCORRENCIA")]
    public class FluxoDeAtividadeAcompanhamentoOcorrencia : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEACOMPANHAMENTOOCORRENCIA")]
        public long IDFluxoDeAtividadeAcompanhamentoOcorrencia { get; set; }
        [Column("IDFLUXODEATIVIDADEACOMPANHAMENTO")]
        public long? IDFluxoDeAtividadeAcompanhamento { get; set; }
        [Column("IDOCORRENCIAIDENTIFICADA")]
        public long? IDOcorrenciaIdentificada { get; set; }
    }
}
