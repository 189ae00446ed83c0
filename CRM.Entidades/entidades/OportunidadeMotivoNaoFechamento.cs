using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADEMOTIVONAOFECHAMENTO")]
    public class OportunidadeMotivoNaoFechamento : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADEMOTIVONAOFECHAMENTO")]
        public long IDOportunidadeMotivoNaoFechamento { get; set; }
        [Column("DESCRICAOMOTIVONAOFECHAMENTO")]
        public string DescricaoMotivoNaoFechamento { get; set; }
        [Column("IDOPORTUNIDADEMOTIVO")]
        public long IDOportunidadeMotivo { get; set; }
        [Column("IDOPORTUNIDADEMOTIVODESCRICAO")]
        public long IDOportunidadeMotivoDescricao { get; set; }
    }
}
