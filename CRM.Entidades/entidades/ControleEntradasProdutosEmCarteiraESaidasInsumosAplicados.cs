using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS")]
    public class ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados : SyncEntity
    {
        [Key] [Column("IDCONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS")]
        public long IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados { get; set; }
    }
}
