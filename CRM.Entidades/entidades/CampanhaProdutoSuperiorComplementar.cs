using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAPRODUTOSUPERIORCOMPLEMENTAR")]
    public class CampanhaProdutoSuperiorComplementar : SyncEntity
    {
        [Key] [Column("IDCAMPANHAPRODUTOSUPERIORCOMPLEMENTAR")]
        public long IDCampanhaProdutoSuperiorComplementar { get; set; }
    }
}
