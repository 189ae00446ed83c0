using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OCORRENCIADEGENERATIVA")]
    public class Ocorrenciadegenerativa : SyncEntity
    {
        [Key] [Column("IDOCORRENCIADEGENERATIVA")]
        public long IDOcorrenciaDegenerativa { get; set; }
        [Column("CHAVEINTEGRACAO")]
        public string ChaveIntegracao { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDTIPODEOCORRENCIA")]
        public long? IDTipoDeOcorrencia { get; set; }
        [NotMapped]
        public string TipoDeOcorrencia { get; set; }
    }
}
