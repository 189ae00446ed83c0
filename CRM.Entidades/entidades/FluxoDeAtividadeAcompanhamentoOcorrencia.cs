using System;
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
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("IDFLUXODEATIVIDADEACOMPANHAMENTO")]
        public long? IDFluxoDeAtividadeAcompanhamento { get; set; }
        [Column("IDFLUXODEATIVIDADEETAPA")]
        public long? IDFluxoDeAtividadeEtapa { get; set; }
        [Column("IDOCORRENCIAIDENTIFICADA")]
        public long? IDOcorrenciaIdentificada { get; set; }
        [Column("IDPLANTIO")]
        public long? IDPlantio { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
    }
}
