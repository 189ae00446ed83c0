using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOTABELAFRETE")]
    public class PVTabelaPrecoTabelaFrete : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOTABELAFRETE")]
        public long IDPVTabelaPrecoTabelaFrete { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? idusuariocadastro { get; set; }
    }
}
