using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTATABELADESCONTOMARCA")]
    public class PVCampanhaOfertaTabelaDescontoMarca : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTATABELADESCONTOMARCA")]
        public long IDPVCampanhaOfertaTabelaDescontoMarca { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [NotMapped]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDPVCAMPANHAOFERTATABELADESCONTO")]
        public long? IDPVCampanhaOfertaTabelaDesconto { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
