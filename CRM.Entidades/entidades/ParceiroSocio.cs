using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIROSOCIO")]
    public class ParceiroSocio : SyncEntity
    {
        [Key] [Column("IDPARCEIROSOCIO")]
        public long IDParceiroSocio { get; set; }
        [Column("CARGO")]
        public string cargo { get; set; }
        [Column("NOME")]
        public string nome { get; set; }
        [Column("PARTICIPACAO")]
        public string participacao { get; set; }
    }
}
