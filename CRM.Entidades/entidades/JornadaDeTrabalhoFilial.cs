using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("JORNADADETRABALHOFILIAL")]
    public class JornadaDeTrabalhoFilial : SyncEntity
    {
        [Key] [Column("IDJORNADADETRABALHOFILIAL")]
        public long IDJornadaDeTrabalhoFilial { get; set; }
    }
}
