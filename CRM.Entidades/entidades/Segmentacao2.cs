using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SEGMENTACAO2")]
    public class Segmentacao2 : SyncEntity
    {
        [Key] [Column("IDSEGMENTACAO2")]
        public long idsegmentacao2 { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDPERFILPOTENCIALECONOMICO")]
        public long? IDPerfilPotencialEconomico { get; set; }
        [Column("IDPERFILCOMPORTAMENTOCOMPRAS")]
        public long? IDPerfilcomportamentocompras { get; set; }
        [Column("IDPOTENCIALFATURAMENTOANUAL")]
        public long? IDPotencialFaturamentoAnual { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("PERIODO")]
        public string Periodo { get; set; }
        [Column("VISITAS")]
        public decimal? Visitas { get; set; }
    }
}
