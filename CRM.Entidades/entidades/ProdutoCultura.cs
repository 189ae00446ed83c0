using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PRODUTOCULTURA")]
    public class ProdutoCultura : SyncEntity
    {
        [Key] [Column("IDPRODUTOCULTURA")]
        public long IDProdutoCultura { get; set; }
        [Column("DOSE")]
        public decimal Dose { get; set; }
    }
}
