using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FAIXAMARGEMSUBGRUPOPRODUTO")]
    public class FaixaMargemSubGrupoProduto : SyncEntity
    {
        [Key] [Column("IDFAIXAMARGEMSUBGRUPOPRODUTO")]
        public long IDFaixaMargemSubGrupoProduto { get; set; }
    }
}
