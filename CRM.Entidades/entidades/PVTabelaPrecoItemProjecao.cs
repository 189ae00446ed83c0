using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOITEMPROJECAO")]
    public class PVTabelaPrecoItemProjecao : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOITEMPROJECAO")]
        public long IDPVTabelaPrecoItemProjecao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime Datahoracadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long idusuariocadastro { get; set; }
    }
}
