using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOFINANCEIRAAPLICADA")]
    public class AvaliacaoFinanceiraAplicada : SyncEntity
    {
        [Key] [Column("IDAVALIACAOFINANCEIRAAPLICADA")]
        public long IDAvaliacaoFinanceiraAplicada { get; set; }
        [Column("IDUSUARIOAVALIADOR")]
        public long IDUsuarioAvaliador { get; set; }
    }
}
