using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOIMAGEM")]
    public class CampoDemonstrativoImagem : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOIMAGEM")]
        public long IDCampoDemonstrativoImagem { get; set; }
        [Column("DATAHORAALTERACAO")]
        public DateTime DataHoraAlteracao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("IMAGEM")]
        public string Imagem { get; set; }
        [Column("IMAGEMNOME")]
        public string? ImagemNome { get; set; }
    }
}
