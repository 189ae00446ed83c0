using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPOORIGEMCLIENTEOPORTUNIDADE")]
    public class Tipoorigemclienteoportunidade : SyncEntity
    {
        [Key] [Column("IDTIPOORIGEMCLIENTEOPORTUNIDADE")]
        public long IDTipoorigemclienteoportunidade { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
