using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CALENDARIO")]
    public class Calendario : SyncEntity
    {
        [Key] [Column("IDCALENDARIO")]
        public long IDCalendario { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
    }
}
