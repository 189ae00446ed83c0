using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TABELACOMISSAOFAIXA")]
    public class TabelaComissaoFaixa : SyncEntity
    {
        [Key] [Column("IDTABELACOMISSAOFAIXA")]
        public long IDTabelaComissaoFaixa { get; set; }
    }
}
