using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAFAIXADESCONTO")]
    public class CampanhaFaixaDesconto : SyncEntity
    {
        [Key] [Column("IDCAMPANHAFAIXADESCONTO")]
        public long IDCampanhaFaixaDesconto { get; set; }
    }
}
