using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOALTERACAOUSUARIOHISTORICO")]
    public class CampoDemonstrativoAlteracaoUsuarioHistorico : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOALTERACAOUSUARIOHISTORICO")]
        public long IDCampoDemonstrativoAlteracaoUsuarioHistorico { get; set; }
        [Column("IDCAMPODEMONSTRATIVO")]
        public long? IDCampoDemonstrativo { get; set; }
    }
}
