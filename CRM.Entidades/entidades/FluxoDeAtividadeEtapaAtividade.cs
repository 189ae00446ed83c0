using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADEETAPAATIVIDADE")]
    public class FluxoDeAtividadeEtapaAtividade : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEETAPAATIVIDADE")]
        public long IDFluxoDeAtividadeEtapaAtividade { get; set; }
        [Column("ATIVIDADE")]
        public FluxoDeAtividadeEtapaAtividadeAtividade Atividade { get; set; }
        /// <summary>The activity with its description, as its picker shows it.</summary>
        [NotMapped]
        public ItemSeletorValor AtividadeSeletor => new ItemSeletorValor(Atividade, Atividade.GetEnumDescription());
        [Column("IDFLUXODEATIVIDADEETAPA")]
        public long IDFluxoDeAtividadeEtapa { get; set; }
        [Column("OBRIGATORIA")]
        public bool? Obrigatoria { get; set; }
        [NotMapped]
        public bool Obrigatorio { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
        [NotMapped]
        public decimal? QuantidadeMinima { get; set; }
    }
}
