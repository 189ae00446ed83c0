using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOAREADENEGOCIO")]
    public class Usuarioareadenegocio : SyncEntity
    {
        [Key] [Column("IDUSUARIOAREADENEGOCIO")]
        public long IDUsuarioareadenegocio { get; set; }
    }
}
