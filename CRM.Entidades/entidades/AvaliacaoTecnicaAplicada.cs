using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOTECNICAAPLICADA")]
    public class AvaliacaoTecnicaAplicada : SyncEntity
    {
        [Key] [Column("IDAVALIACAOTECNICAAPLICADA")]
        public long IDAvaliacaoTecnicaAplicada { get; set; }
        [Column("USUARIOAVALIADOR")]
        public string UsuarioAvaliador { get; set; }
    }
}
