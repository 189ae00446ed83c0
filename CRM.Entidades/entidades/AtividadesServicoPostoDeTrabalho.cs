using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ATIVIDADESSERVICOPOSTODETRABALHO")]
    public class AtividadesServicoPostoDeTrabalho : SyncEntity
    {
        [Key] [Column("IDATIVIDADESSERVICOPOSTODETRABALHO")]
        public long IDAtividadesServicoPostoDeTrabalho { get; set; }
    }
}
