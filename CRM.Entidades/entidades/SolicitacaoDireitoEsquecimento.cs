using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAODIREITOESQUECIMENTO")]
    public class SolicitacaoDireitoEsquecimento : SyncEntity
    {
        [Key] [Column("IDSOLICITACAODIREITOESQUECIMENTO")]
        public long IDSolicitacaoDireitoEsquecimento { get; set; }
    }
}
