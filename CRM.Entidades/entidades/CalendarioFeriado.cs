using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CALENDARIOFERIADO")]
    public class CalendarioFeriado : SyncEntity
    {
        [Key] [Column("IDCALENDARIOFERIADO")]
        public long IDCalendarioFeriado { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("DATAFERIADO")]
        public DateTime? Dataferiado { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DIA_FIXO")]
        public string Dia_fixo { get; set; }
        [Column("DIA_MES")]
        public string Dia_mes { get; set; }
        [Column("IDCALENDARIO")]
        public long? IDCalendario { get; set; }
        [Column("IDCIDADE")]
        public long? IDCidade { get; set; }
        [Column("IDPAIS")]
        public long? IDPais { get; set; }
        [Column("IDTIPOFERIADO")]
        public long? IDTipoFeriado { get; set; }
        [Column("IDUNIDADEFEDERATIVA")]
        public long? IDUnidadeFederativa { get; set; }
    }
}
