using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("COTACAOSTATUSHISTORICO")]
    public class CotacaoStatusHistorico : SyncEntity
    {
        [Key] [Column("IDCOTACAOSTATUSHISTORICO")]
        public long IDCotacaoStatusHistorico { get; set; }
        [Column("DATAHORA")]
        public DateTime? DataHora { get; set; }
        [Column("IDCOTACAO")]
        public long IDCotacao { get; set; }
        [Column("IDSTATUSCOTACAOANTERIOR")]
        public long IDStatusCotacaoAnterior { get; set; }
        [Column("IDSTATUSCOTACAONOVO")]
        public long IDStatusCotacaoNovo { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
