using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LEADPRODUTO")]
    public class LeadProduto : SyncEntity
    {
        [Key] [Column("IDLEADPRODUTO")]
        public long IDLeadProduto { get; set; }
        [Column("PRODUTODESCRICAO")]
        public string ProdutoDescricao { get; set; }
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }
        [Column("UNIDADEDEMEDIDA")]
        public string UnidadeDeMedida { get; set; }
        [Column("VALOR")]
        public decimal Valor { get; set; }
        [Column("VALORTOTAL")]
        public decimal ValorTotal { get; set; }
    }
}
