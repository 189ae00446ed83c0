using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONTROLECARREGAMENTOITEM")]
    public class ControleCarregamentoItem : SyncEntity
    {
        [Key] [Column("IDCONTROLECARREGAMENTOITEM")]
        public long IDControleCarregamentoItem { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
    }
}
