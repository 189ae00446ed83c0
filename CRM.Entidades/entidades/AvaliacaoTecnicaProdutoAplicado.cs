using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOTECNICAPRODUTOAPLICADO")]
    public class AvaliacaoTecnicaProdutoAplicado : SyncEntity
    {
        [Key] [Column("IDAVALIACAOTECNICAPRODUTOAPLICADO")]
        public long IDAvaliacaoTecnicaProdutoAplicado { get; set; }
    }
}
