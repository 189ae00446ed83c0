using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("HISTORICOAQUISICAOPRODUTOS")]
    public class Historicoaquisicaoprodutos : SyncEntity
    {
        [Key] [Column("IDHISTORICOAQUISICAOPRODUTOS")]
        public long IDHistoricoaquisicaoprodutos { get; set; }
    }
}
