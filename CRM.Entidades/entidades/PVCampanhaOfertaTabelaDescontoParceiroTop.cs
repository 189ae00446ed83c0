using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTATABELADESCONTOPARCEIROTOP")]
    public class PVCampanhaOfertaTabelaDescontoParceiroTop : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTATABELADESCONTOPARCEIROTOP")]
        public long IDPVCampanhaOfertaTabelaDescontoParceiroTop { get; set; }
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
