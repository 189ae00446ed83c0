using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADETERMOMETRO")]
    public class OportunidadeTermometro : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADETERMOMETRO")]
        public long IDOportunidadeTermometro { get; set; }
        [Column("CODIGO")]
        public int? Codigo { get; set; }
        [NotMapped]
        public DateTime Dataalteracao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO")]
        public long? IDOportunidadeProbabilidadeDeFechamento { get; set; }
    }
}
