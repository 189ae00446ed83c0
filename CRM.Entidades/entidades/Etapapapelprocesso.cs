using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ETAPAPAPELPROCESSO")]
    public class Etapapapelprocesso : SyncEntity
    {
        [Key] [Column("IDETAPAPAPELPROCESSO")]
        public long idetapapapelprocesso { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("IDETAPAPROCESSO")]
        public long? IDEtapaProcesso { get; set; }
        [Column("IDPAPELPROCESSO")]
        public long? IDPapelProcesso { get; set; }
    }
}
