using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOCONDICAOTABELAFRETE")]
    public class PVTabelaPrecoCondicaoTabelaFrete : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOCONDICAOTABELAFRETE")]
        public long IDPVTabelaPrecoCondicaoTabelaFrete { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime Datahoracadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long idusuariocadastro { get; set; }
    }
}
