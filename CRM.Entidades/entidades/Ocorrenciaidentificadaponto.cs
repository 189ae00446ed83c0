using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OCORRENCIAIDENTIFICADAPONTO")]
    public class Ocorrenciaidentificadaponto : SyncEntity
    {
        [Key] [Column("IDOCORRENCIAIDENTIFICADAPONTO")]
        public long IDOcorrenciaidentificadaponto { get; set; }
        [Column("ALTITUDE")]
        public string Altitude { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDOCORRENCIAIDENTIFICADA")]
        public long? IDOcorrenciaIdentificada { get; set; }
        [Column("LATITUDE")]
        public string Latitude { get; set; }
        [Column("LONGITUDE")]
        public string Longitude { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
        [Column("PONTOINICIO")]
        public decimal? PontoInicio { get; set; }
    }
}
