using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAPRODUTO")]
    public class CampanhaProduto : SyncEntity
    {
        [Key] [Column("IDCAMPANHAPRODUTO")]
        public long IDCampanhaProduto { get; set; }
    }
}
