using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONTROLEATUALIZACAOINTEGRACAO")]
    public class ControleAtualizacaoIntegracao : SyncEntity
    {
        [Key] [Column("IDCONTROLEATUALIZACAOINTEGRACAO")]
        public long IDControleAtualizacaoIntegracao { get; set; }
    }
}
