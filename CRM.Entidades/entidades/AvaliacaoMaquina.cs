using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOMAQUINA")]
    public class AvaliacaoMaquina : SyncEntity
    {
        [Key] [Column("IDAVALIACAOMAQUINA")]
        public long IDAvaliacaoMaquina { get; set; }
        [Column("CODIGO")]
        public int Codigo { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
