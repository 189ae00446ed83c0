using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LOCALTIPORESTRICAO")]
    public class LocalTipoRestricao : SyncEntity
    {
        [Key] [Column("IDLOCALTIPORESTRICAO")]
        public long IDLocalTipoRestricao { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime DataFimVigencia { get; set; }
        [Column("DESCRICAOTIPORESTRICAOPARCEIRO")]
        public string DescricaoTipoRestricaoParceiro { get; set; }
    }
}
