using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("MODALIDADEFINANCIAMENTO")]
    public class ModalidadeFinanciamento : SyncEntity
    {
        [Key] [Column("IDMODALIDADEFINANCIAMENTO")]
        public long IDModalidadeFinanciamento { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
