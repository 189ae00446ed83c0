using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFLITOCADASTROCRMLOG")]
    public class ConflitoCadastroCRMLog : SyncEntity
    {
        [Key] [Column("IDCONFLITOCADASTROCRMLOG")]
        public long IDConflitoCadastroCRMLog { get; set; }
    }
}
