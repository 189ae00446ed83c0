using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("COTACAOITEMSTATUSHISTORICO")]
    public class CotacaoItemStatusHistorico : SyncEntity
    {
        [Key] [Column("IDCOTACAOITEMSTATUSHISTORICO")]
        public long IDCotacaoItemStatusHistorico { get; set; }
        [Column("IDCOTACAOITEM")]
        public long idCotacaoItem { get; set; }
        [Column("IDSTATUSCOTACAOANTERIOR")]
        public long idStatusCotacaoAnterior { get; set; }
        [Column("IDSTATUSCOTACAONOVO")]
        public long idStatusCotacaoNovo { get; set; }
    }
}
