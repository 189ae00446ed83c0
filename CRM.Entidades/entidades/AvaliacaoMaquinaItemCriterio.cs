using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOMAQUINAITEMCRITERIO")]
    public class AvaliacaoMaquinaItemCriterio : SyncEntity
    {
        [Key] [Column("IDAVALIACAOMAQUINAITEMCRITERIO")]
        public long IDAvaliacaoMaquinaItemCriterio { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
