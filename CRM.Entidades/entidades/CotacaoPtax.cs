using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("COTACAOPTAX")]
    public class CotacaoPtax : SyncEntity
    {
        [Key] [Column("IDCOTACAOPTAX")]
        public long IDCotacaoPtax { get; set; }
        [Column("VALOR")]
        public decimal Valor { get; set; }
    }
}
