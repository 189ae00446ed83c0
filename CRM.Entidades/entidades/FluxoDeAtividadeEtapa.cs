using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADEETAPA")]
    public class FluxoDeAtividadeEtapa : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEETAPA")]
        public long IDFluxoDeAtividadeEtapa { get; set; }
        [Column("COR")]
        public string Cor { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDFLUXODEATIVIDADE")]
        public long? IDFluxoDeAtividade { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
    }
}
