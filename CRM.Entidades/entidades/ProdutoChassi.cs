using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PRODUTOCHASSI")]
    public class ProdutoChassi : SyncEntity
    {
        [Key] [Column("IDPRODUTOCHASSI")]
        public long IDProdutoChassi { get; set; }
    }
}
