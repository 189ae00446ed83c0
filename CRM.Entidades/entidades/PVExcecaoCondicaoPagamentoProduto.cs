using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVEXCECAOCONDICAOPAGAMENTOPRODUTO")]
    public class PVExcecaoCondicaoPagamentoProduto : SyncEntity
    {
        [Key] [Column("IDPVEXCECAOCONDICAOPAGAMENTOPRODUTO")]
        public long IDPVExcecaoCondicaoPagamentoProduto { get; set; }
    }
}
