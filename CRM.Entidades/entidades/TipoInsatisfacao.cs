using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPOINSATISFACAO")]
    public class TipoInsatisfacao : SyncEntity
    {
        [Key] [Column("IDTIPOINSATISFACAO")]
        public long IdTipoInsatisfacao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
