using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TABELAPRECOFRETEFRETEPORCLASSEDEPRODUTO")]
    public class TabelaPrecoFreteFretePorClasseDeProduto : SyncEntity
    {
        [Key] [Column("IDTABELAPRECOFRETEFRETEPORCLASSEDEPRODUTO")]
        public long IDTabelaPrecoFreteFretePorClasseDeProduto { get; set; }
    }
}
