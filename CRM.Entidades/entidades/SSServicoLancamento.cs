using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SSSERVICOLANCAMENTO")]
    public class SSServicoLancamento : SyncEntity
    {
        [Key] [Column("IDSSSERVICOLANCAMENTO")]
        public long IDSSServicoLancamento { get; set; }
        [Column("DATAHORAFIM")]
        public DateTime? DataHoraFim { get; set; }
        [Column("DATAHORAINICIO")]
        public DateTime DataHoraInicio { get; set; }
        [Column("IDSSSERVICO")]
        public long IDSSServico { get; set; }
    }
}
