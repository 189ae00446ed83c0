using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPOOPERACAO")]
    public class TipoOperacao : SyncEntity
    {
        [Key] [Column("IDTIPOOPERACAO")]
        public long IDTipoOperacao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
