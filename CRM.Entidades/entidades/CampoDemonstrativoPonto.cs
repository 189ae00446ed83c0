using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOPONTO")]
    public class CampoDemonstrativoPonto : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOPONTO")]
        public long IDCampoDemonstrativoPonto { get; set; }
        [Column("ALTITUDE")]
        public string Altitude { get; set; }
        [Column("DATAHORAALTERACAO")]
        public DateTime DataHoraAlteracao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDCAMPODEMONSTRATIVO")]
        public long IDCampoDemonstrativo { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("LATITUDE")]
        public string Latitude { get; set; }
        [Column("LONGITUDE")]
        public string Longitude { get; set; }
        [Column("ORDEM")]
        public long Ordem { get; set; }
        [Column("PONTOINICIO")]
        public bool PontoInicio { get; set; }
    }
}
