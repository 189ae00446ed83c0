using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOTECNICAIMAGEMAPLICADA")]
    public class AvaliacaoTecnicaImagemAplicada : SyncEntity
    {
        [Key] [Column("IDAVALIACAOTECNICAIMAGEMAPLICADA")]
        public long IDAvaliacaoTecnicaImagemAplicada { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        [NotMapped]
        public long IDCategoriaDocumentos { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("IMAGEMNOME")]
        public string ImagemNome { get; set; }
    }
}
