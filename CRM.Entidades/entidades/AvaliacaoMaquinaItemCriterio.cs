using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOMAQUINAITEMCRITERIO")]
    public class AvaliacaoMaquinaItemCriterio : SyncEntity
    {
        [Key] [Column("IDAVALIACAOMAQUINAITEMCRITERIO")]
        public long IDAvaliacaoMaquinaItemCriterio { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        [Column("IDAVALIACAOTECNICAAPLICADA")]
        public long? IDAvaliacaoTecnicaAplicada { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("IDAVALIACAOMAQUINAITEMCRIERIO")]
        public long? Idavaliacaomaquinaitemcrierio { get; set; }
    }
}
