using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("VENDEDORFILIAL")]
    public class Vendedorfilial : SyncEntity
    {
        [Key] [Column("IDVENDEDORFILIAL")]
        public long IDVendedorfilial { get; set; }
    }
}
