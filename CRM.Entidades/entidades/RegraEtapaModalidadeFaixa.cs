using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPAMODALIDADEFAIXA")]
    public class RegraEtapaModalidadeFaixa : SyncEntity
    {
        [Key] [Column("IDREGRAETAPAMODALIDADEFAIXA")]
        public long IDRegraEtapaModalidadeFaixa { get; set; }
    }
}
