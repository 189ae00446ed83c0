using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOPONTO")]
    public class CampoDemonstrativoPonto : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOPONTO")]
        public long IDCampoDemonstrativoPonto { get; set; }
        [NotMapped]
        public string Altitude { get; set; }
        [NotMapped]
        public DateTime DataHoraAlteracao { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDCAMPODEMONSTRATIVO")]
        public long IDCampoDemonstrativo { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [NotMapped]
        public string Latitude { get; set; }
        [NotMapped]
        public string Longitude { get; set; }
        [Column("ORDEM")]
        public long Ordem { get; set; }
        [NotMapped]
        public bool PontoInicio { get; set; }
    }
}
