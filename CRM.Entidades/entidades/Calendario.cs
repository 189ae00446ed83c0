using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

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
