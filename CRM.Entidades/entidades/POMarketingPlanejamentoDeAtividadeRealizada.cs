using CRM.Entidades.enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGPLANEJAMENTODEATIVIDADEREALIZADA")]
    public class POMarketingPlanejamentoDeAtividadeRealizada : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGPLANEJAMENTODEATIVIDADEREALIZADA")]
        public long IDPOMarketingPlanejamentoDeAtividadeRealizada { get; set; }
        [NotMapped]
        public Servico AtividadeEntidade { get; set; }
        [NotMapped]
        public DateTime DataRealizada { get; set; }
        [Column("IDATENDIMENTO")]
        public long IDAtendimento { get; set; }
        [NotMapped]
        public long IDAtividade { get; set; }
        [Column("IDPOMARKETINGPLANEJAMENTODEATIVIDADE")]
        public long IDPOMarketingPlanejamentoDeAtividade { get; set; }
        [NotMapped]
        public Meses? Mes { get; set; }
        [Column("POMPAR")]
        public string Pompar { get; set; }
    }
}
