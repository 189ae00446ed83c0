using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TABELACOMISSAO")]
    public class TabelaComissao : SyncEntity
    {
        [Key] [Column("IDTABELACOMISSAO")]
        public long IDTabelaComissao { get; set; }
    }
}
