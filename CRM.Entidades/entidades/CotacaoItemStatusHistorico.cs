using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("COTACAOITEMSTATUSHISTORICO")]
    public class CotacaoItemStatusHistorico : SyncEntity
    {
        [Key] [Column("IDCOTACAOITEMSTATUSHISTORICO")]
        public long IdCotacaoItemStatusHistorico { get; set; }
        [Column("DATAHORA")]
        public DateTime? DataHora { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDCOTACAOITEM")]
        public long idCotacaoItem { get; set; }
        [Column("IDSTATUSCOTACAOANTERIOR")]
        public long idStatusCotacaoAnterior { get; set; }
        [Column("IDSTATUSCOTACAONOVO")]
        public long idStatusCotacaoNovo { get; set; }
    }
}
