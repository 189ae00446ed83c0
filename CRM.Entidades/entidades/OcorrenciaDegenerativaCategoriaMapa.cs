using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OCORRENCIADEGENERATIVACATEGORIAMAPA")]
    public class OcorrenciaDegenerativaCategoriaMapa : SyncEntity
    {
        [Key] [Column("IDOCORRENCIADEGENERATIVACATEGORIAMAPA")]
        public long IDOcorrenciaDegenerativaCategoriaMapa { get; set; }
        [Column("IDOCORRENCIADEGENERATIVA")]
        public long? IDOcorrenciaDegenerativa { get; set; }
    }
}
