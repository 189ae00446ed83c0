using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGPLANEJAMENTODEATIVIDADEREALIZADA")]
    public class POMarketingPlanejamentoDeAtividadeRealizada : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGPLANEJAMENTODEATIVIDADEREALIZADA")]
        public long IDPOMarketingPlanejamentoDeAtividadeRealizada { get; set; }
        [Column("ATIVIDADEENTIDADE")]
        public string AtividadeEntidade { get; set; }
        [Column("DATAREALIZADA")]
        public DateTime DataRealizada { get; set; }
        [Column("IDATENDIMENTO")]
        public long IDAtendimento { get; set; }
        [Column("IDATIVIDADE")]
        public long IDAtividade { get; set; }
        [Column("IDPOMARKETINGPLANEJAMENTODEATIVIDADE")]
        public long IDPOMarketingPlanejamentoDeAtividade { get; set; }
        [Column("MES")]
        public string Mes { get; set; }
    }
}
