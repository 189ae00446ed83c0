using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OCORRENCIADEGENERATIVACULTURA")]
    public class OcorrenciaDegenerativaCultura : SyncEntity
    {
        [Key] [Column("IDOCORRENCIADEGENERATIVACULTURA")]
        public long IDOcorrenciaDegenerativaCultura { get; set; }
        [Column("IDOCORRENCIADEGENERATIVA")]
        public long? IDOcorrenciaDegenerativa { get; set; }
    }
}
