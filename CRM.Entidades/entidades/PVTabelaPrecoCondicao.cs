using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOCONDICAO")]
    public class PVTabelaPrecoCondicao : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOCONDICAO")]
        public long IDPVTabelaPrecoCondicao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
