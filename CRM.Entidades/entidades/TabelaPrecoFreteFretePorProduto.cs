using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TABELAPRECOFRETEFRETEPORPRODUTO")]
    public class TabelaPrecoFreteFretePorProduto : SyncEntity
    {
        [Key] [Column("IDTABELAPRECOFRETEFRETEPORPRODUTO")]
        public long IDTabelaPrecoFreteFretePorProduto { get; set; }
    }
}
