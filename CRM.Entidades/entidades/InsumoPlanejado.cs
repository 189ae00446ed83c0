using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("INSUMOPLANEJADO")]
    public class InsumoPlanejado : SyncEntity
    {
        [Key] [Column("IDINSUMOPLANEJADO")]
        public long IDInsumoPlanejado { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
    }
}
