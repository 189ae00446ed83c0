using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOIMAGEM")]
    public class CampoDemonstrativoImagem : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOIMAGEM")]
        public long IDCampoDemonstrativoImagem { get; set; }
        [NotMapped]
        public DateTime DataHoraAlteracao { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("IMAGEM")]
        public byte[] Imagem { get; set; }
        [Column("IMAGEMNOME")]
        public string? ImagemNome { get; set; }
        [Column("IDCAMPODEMONSTRATIVO")]
        public long IDCampoDemonstrativo { get; set; }
    }
}
