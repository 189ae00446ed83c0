using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TABELADECAMBIOTIPODENEGOCIACAO")]
    public class TabelaDeCambioTipoDeNegociacao : SyncEntity
    {
        [Key] [Column("IDTABELADECAMBIOTIPODENEGOCIACAO")]
        public long IDTabelaDeCambioTipoDeNegociacao { get; set; }
    }
}
