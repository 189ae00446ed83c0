using System;
using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.cotacao
{
    /// <summary>
    /// Change of a quotation item's status, with who made it and when.
    /// </summary>
    [Table("COTACAOITEMSTATUSHISTORICO")]
    public class CotacaoItemStatusHistorico
    {
        [PrimaryKey, Column("IDCOTACAOITEMSTATUSHISTORICO")]
        public long IdCotacaoItemStatusHistorico { get; set; }

        [Column("IDCOTACAOITEM")]
        public long IdCotacaoItem { get; set; }

        [Column("IDSTATUSCOTACAOANTERIOR")]
        public long? IdStatusCotacaoAnterior { get; set; }

        [Column("IDSTATUSCOTACAONOVO")]
        public long? IdStatusCotacaoNovo { get; set; }

        [Column("DATAHORA")]
        public DateTime? DataHora { get; set; }

        [Column("IDUSUARIO")]
        public long? IdUsuario { get; set; }
    }
}
