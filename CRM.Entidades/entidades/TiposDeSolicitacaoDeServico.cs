using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPOSDESOLICITACAODESERVICO")]
    public class TiposDeSolicitacaoDeServico : SyncEntity
    {
        [Key] [Column("IDTIPOSDESOLICITACAODESERVICO")]
        public long IDTiposDeSolicitacaoDeServico { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDTIPODEATENDIMENTO")]
        public long? IDTipoDeAtendimento { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
    }
}
