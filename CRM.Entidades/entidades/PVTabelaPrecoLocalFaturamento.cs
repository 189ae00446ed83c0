using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOLOCALFATURAMENTO")]
    public class PVTabelaPrecoLocalFaturamento : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOLOCALFATURAMENTO")]
        public long IDPVTabelaPrecoLocalFaturamento { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime Datahoracadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long idusuariocadastro { get; set; }
    }
}
