using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHA")]
    public class Campanha : SyncEntity
    {
        [Key] [Column("IDCAMPANHA")]
        public long IDCampanha { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("TIPOCAMPANHA")]
        public TipoCampanha TipoCampanha { get; set; }
        [NotMapped]
        public string TipoCampanhaDescricao { get; set; }
    }
}
