using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADE")]
    public class FluxoDeAtividade : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADE")]
        public long IDFluxoDeAtividade { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("PREVISAODURACAODIAS")]
        public string Previsaoduracaodias { get; set; }
        public override string ToString() => Descricao;
    }
}
