using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVEXCECAOCONDICAOPAGAMENTOCLASSEPRODUTO")]
    public class PVExcecaoCondicaoPagamentoClasseProduto : SyncEntity
    {
        [Key] [Column("IDPVEXCECAOCONDICAOPAGAMENTOCLASSEPRODUTO")]
        public long IDPVExcecaoCondicaoPagamentoClasseProduto { get; set; }
    }
}
