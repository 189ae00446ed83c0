using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAREGRADESCONTOPRODUTO")]
    public class CampanhaRegraDescontoProduto : SyncEntity
    {
        [Key] [Column("IDCAMPANHAREGRADESCONTOPRODUTO")]
        public long IDCampanhaRegraDescontoProduto { get; set; }
    }
}
