using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHATROCA")]
    public class CampanhaTroca : SyncEntity
    {
        [Key] [Column("IDCAMPANHATROCA")]
        public long IDCampanhaTroca { get; set; }
    }
}
