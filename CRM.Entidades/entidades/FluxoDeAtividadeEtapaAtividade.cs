using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADEETAPAATIVIDADE")]
    public class FluxoDeAtividadeEtapaAtividade : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEETAPAATIVIDADE")]
        public long IDFluxoDeAtividadeEtapaAtividade { get; set; }
        [Column("ATIVIDADE")]
        public int Atividade { get; set; }
        [NotMapped]
        public object AtividadeSeletor { get; set; }
        [Column("IDFLUXODEATIVIDADEETAPA")]
        public long IDFluxoDeAtividadeEtapa { get; set; }
        [Column("OBRIGATORIO")]
        public bool Obrigatorio { get; set; }
        [Column("QUANTIDADEMINIMA")]
        public decimal? QuantidadeMinima { get; set; }
    }
}
