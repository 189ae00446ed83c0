using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("MAQUINARIOPARCEIRA")]
    public class MaquinarioParceira : SyncEntity
    {
        [Key] [Column("IDMAQUINARIOPARCEIRA")]
        public long IDMaquinarioParceira { get; set; }
        [Column("MARCA")]
        public string Marca { get; set; }
        [Column("MODELO")]
        public string Modelo { get; set; }
        [Column("MONITOR")]
        public string Monitor { get; set; }
    }
}
