using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAPRODUTOSUPERIORQTDMIN")]
    public class CampanhaProdutoSuperiorQtdMin : SyncEntity
    {
        [Key] [Column("IDCAMPANHAPRODUTOSUPERIORQTDMIN")]
        public long IDCampanhaProdutoSuperiorQtdMin { get; set; }
    }
}
