using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TABELADEPRECOEXCECAOCLASSEDEPRODUTO")]
    public class TabelaDePrecoExcecaoClasseDeProduto : SyncEntity
    {
        [Key] [Column("IDTABELADEPRECOEXCECAOCLASSEDEPRODUTO")]
        public long IDTabelaDePrecoExcecaoClasseDeProduto { get; set; }
    }
}
