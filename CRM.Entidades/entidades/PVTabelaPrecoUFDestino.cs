using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOUFDESTINO")]
    public class PVTabelaPrecoUFDestino : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOUFDESTINO")]
        public long IDPVTabelaPrecoUFDestino { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime Datahoracadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long idusuariocadastro { get; set; }
    }
}
