using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PRODUTOSUPORTAMONITOR")]
    public class ProdutoSuportaMonitor : SyncEntity
    {
        [Key] [Column("IDPRODUTOSUPORTAMONITOR")]
        public long IDProdutoSuportaMonitor { get; set; }
    }
}
