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
    }
}
