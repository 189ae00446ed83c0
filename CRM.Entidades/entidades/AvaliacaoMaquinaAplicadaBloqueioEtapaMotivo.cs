using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOMAQUINAAPLICADABLOQUEIOETAPAMOTIVO")]
    public class AvaliacaoMaquinaAplicadaBloqueioEtapaMotivo : SyncEntity
    {
        [Key] [Column("IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPAMOTIVO")]
        public long IDAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo { get; set; }
    }
}
