using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOFILIAL")]
    public class PVTabelaPrecoFilial : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOFILIAL")]
        public long IDPVTabelaPrecoFilial { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime Datahoracadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long idusuariocadastro { get; set; }
    }
}
