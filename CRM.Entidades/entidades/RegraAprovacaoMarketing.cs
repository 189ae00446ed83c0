using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGRAAPROVACAOMARKETING")]
    public class RegraAprovacaoMarketing : SyncEntity
    {
        [Key] [Column("IDREGRAAPROVACAOMARKETING")]
        public long IDRegraAprovacaoMarketing { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("TIPOAPROVACAO")]
        public int? Tipoaprovacao { get; set; }
    }
}
