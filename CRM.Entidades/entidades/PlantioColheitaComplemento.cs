using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PLANTIOCOLHEITACOMPLEMENTO")]
    public class PlantioColheitaComplemento : SyncEntity
    {
        [Key] [Column("IDPLANTIOCOLHEITACOMPLEMENTO")]
        public long IDPlantioColheitaComplemento { get; set; }
        [Column("DATAFLORADA")]
        public DateTime? DataFlorada { get; set; }
        [Column("DATASEMEADURA")]
        public DateTime? DataSemeadura { get; set; }
        [Column("ESPACAMENTOLINHA")]
        public decimal? EspacamentoLinha { get; set; }
        [NotMapped]
        public Estagio EstagioEntidade { get; set; }
        [Column("IDESTAGIO")]
        public long? IDEstagio { get; set; }
        [Column("IDPLANTIOCOLHEITA")]
        public long IDPlantioColheita { get; set; }
        [Column("IDSTAND")]
        public long? IDStand { get; set; }
        [Column("IRRIGADO")] [SqliteDefault("0")]
        public int Irrigado { get; set; }
        [Column("PLANTASPORMETRO")]
        public decimal? PlantasPorMetro { get; set; }
        [Column("POSSUISEGURO")] [SqliteDefault("0")]
        public int PossuiSeguro { get; set; }
        [Column("SEMEADURA")]
        public decimal? Semeadura { get; set; }
        [Column("SEMENTESPORMETRO")]
        public decimal? SementesPorMetro { get; set; }
        [NotMapped]
        public Stand StandEntidade { get; set; }
        [Column("RECOMENDACAOCOMPRA")]
        public string recomendacaoCompra { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
        [Column("SEMENTE")]
        public int? Semente { get; set; }
    }
}
