using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOITEMHISTORICO")]
    public class PVTabelaPrecoItemHistorico : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOITEMHISTORICO")]
        public long IDPVTabelaPrecoItemHistorico { get; set; }
    }
}
