using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHACONDICAOTABELAPRECO")]
    public class Campanhacondicaotabelapreco : SyncEntity
    {
        [Key] [Column("IDCAMPANHACONDICAOTABELAPRECO")]
        public long IDCampanhaCondicaoTabelaPreco { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("IDCAMPANHA")]
        public long? IDCampanha { get; set; }
        [Column("IDCONDICAOTABELAPRECO")]
        public long? IDcondicaotabelapreco { get; set; }
    }
}
