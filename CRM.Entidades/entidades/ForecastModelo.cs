using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTMODELO")]
    public class ForecastModelo : SyncEntity
    {
        [Key] [Column("IDFORECASTMODELO")]
        public long IDForecastModelo { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDFORECASTREGRAAPROVACAO")]
        public long? IDForecastRegraAprovacao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [Column("MESANOINICIO")]
        public string MesAnoInicio { get; set; }
        [Column("MODELO")]
        public string Modelo { get; set; }
        [Column("TIPOCALCULOALCANCEMETA")]
        public int? Tipocalculoalcancemeta { get; set; }
    }
}
