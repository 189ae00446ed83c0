using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPODEPROFISSIONAL")]
    public class TipoDeProfissional : SyncEntity
    {
        [Key] [Column("IDTIPODEPROFISSIONAL")]
        public long IdTipoDeProfissional { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
