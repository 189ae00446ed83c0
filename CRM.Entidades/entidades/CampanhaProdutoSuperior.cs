using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAPRODUTOSUPERIOR")]
    public class CampanhaProdutoSuperior : SyncEntity
    {
        [Key] [Column("IDCAMPANHAPRODUTOSUPERIOR")]
        public long IDCampanhaProdutoSuperior { get; set; }
    }
}
