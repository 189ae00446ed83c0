using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPOMAPEAMENTODADOS")]
    public class CampoMapeamentoDados : SyncEntity
    {
        [Key] [Column("IDCAMPOMAPEAMENTODADOS")]
        public long IDCampoMapeamentoDados { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDCAMPOFUNCIONALIDADE")]
        public long? IDCampoFuncionalidade { get; set; }
        [Column("IDFINALIDADERETENCAO")]
        public long? IDFinalidadeRetencao { get; set; }
        [Column("IDMAPEAMENTODADOS")]
        public long? IDMapeamentoDados { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
