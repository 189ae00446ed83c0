using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ORDEMCARREGAMENTOESTORNO")]
    public class OrdemCarregamentoEstorno : SyncEntity
    {
        [Key] [Column("IDORDEMCARREGAMENTOESTORNO")]
        public long IDOrdemCarregamentoEstorno { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDORDEMCARREGAMENTO")]
        public long IDOrdemCarregamento { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("JUSTIFICATIVA")]
        public string Justificativa { get; set; }
    }
}
