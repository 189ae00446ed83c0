using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTATABELADESCONTO")]
    public class PVCampanhaOfertaTabelaDesconto : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTATABELADESCONTO")]
        public long IDPVCampanhaOfertaTabelaDesconto { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [NotMapped]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDPVCAMPANHAOFERTA")]
        public long? IDPVCampanhaOferta { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
