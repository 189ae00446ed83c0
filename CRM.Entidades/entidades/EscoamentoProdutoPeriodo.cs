using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ESCOAMENTOPRODUTOPERIODO")]
    public class EscoamentoProdutoPeriodo : SyncEntity
    {
        [Key] [Column("IDESCOAMENTOPRODUTOPERIODO")]
        public long IDEscoamentoProdutoPeriodo { get; set; }
        [Column("PERIODO")]
        public string Periodo { get; set; }
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }
        [Column("VALOR")]
        public decimal Valor { get; set; }
    }
}
