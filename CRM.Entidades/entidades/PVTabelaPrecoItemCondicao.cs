using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOITEMCONDICAO")]
    public class PVTabelaPrecoItemCondicao : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOITEMCONDICAO")]
        public long IDPVTabelaPrecoItemCondicao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
