using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AREADENEGOCIO")]
    public class Areadenegocio : SyncEntity
    {
        [Key] [Column("IDAREADENEGOCIO")]
        public long idareadenegocio { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
    }
}
