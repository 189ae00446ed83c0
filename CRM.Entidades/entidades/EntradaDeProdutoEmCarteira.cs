using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ENTRADADEPRODUTOEMCARTEIRA")]
    public class EntradaDeProdutoEmCarteira : SyncEntity
    {
        [Key] [Column("IDENTRADADEPRODUTOEMCARTEIRA")]
        public long IDEntradaDeProdutoEmCarteira { get; set; }
    }
}
