using System;
using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.cotacao
{
    /// <summary>
    /// Change of a quotation's status, with who made it and when.
    /// </summary>
    [Table("COTACAOSTATUSHISTORICO")]
    public class CotacaoStatusHistorico
    {
        [PrimaryKey, Column("IDCOTACAOSTATUSHISTORICO")]
        public long IdCotacaoStatusHistorico { get; set; }

        [Column("IDCOTACAO")]
        public long IdCotacao { get; set; }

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
