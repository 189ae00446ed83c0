using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PERFILCOMPORTAMENTOCOMPRAS")]
    public class Perfilcomportamentocompras : SyncEntity
    {
        [Key] [Column("IDPERFILCOMPORTAMENTOCOMPRAS")]
        public long IDPerfilcomportamentocompras { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("SIGLA")]
        public string Sigla { get; set; }
    }
}
