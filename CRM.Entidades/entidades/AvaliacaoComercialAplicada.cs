using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOCOMERCIALAPLICADA")]
    public class AvaliacaoComercialAplicada : SyncEntity
    {
        [Key] [Column("IDAVALIACAOCOMERCIALAPLICADA")]
        public long IDAvaliacaoComercialAplicada { get; set; }
        [Column("IDUSUARIOAVALIADOR")]
        public long IDUsuarioAvaliador { get; set; }
    }
}
