using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;
using Newtonsoft.Json;

namespace CRM.Entidades.entidades
{
    [Table("TIPODOCUMENTOCOBRANCA")]
    public class Tipodocumentocobranca : SyncEntity
    {
        [Key] [Column("IDTIPODOCUMENTOCOBRANCA")]
        public long IDTipoDocumentoCobranca { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("SIGLA")]
        public string Sigla { get; set; }
        [NotMapped] [JsonIgnore]
        public long idtipodocumentocobranca { get => IDTipoDocumentoCobranca; set => IDTipoDocumentoCobranca = value; }
        public override string ToString() => Descricao;
    }
}
