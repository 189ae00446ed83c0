using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("COTACAOSTATUSHISTORICO")]
    public class CotacaoStatusHistorico : SyncEntity
    {
        [Key] [Column("IDCOTACAOSTATUSHISTORICO")]
        public long IDCotacaoStatusHistorico { get; set; }
        [Column("IDCOTACAO")]
        public long IDCotacao { get; set; }
        [Column("IDSTATUSCOTACAOANTERIOR")]
        public long IDStatusCotacaoAnterior { get; set; }
        [Column("IDSTATUSCOTACAONOVO")]
        public long IDStatusCotacaoNovo { get; set; }
    }
}
