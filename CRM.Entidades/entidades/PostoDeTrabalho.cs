using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POSTODETRABALHO")]
    public class PostoDeTrabalho : SyncEntity
    {
        [Key] [Column("IDPOSTODETRABALHO")]
        public long IDPostoDeTrabalho { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [Column("NIVELTECNICO")]
        public string Niveltecnico { get; set; }
        [Column("SIGLA")]
        public string Sigla { get; set; }
        [Column("TERCEIRO")]
        public string Terceiro { get; set; }
    }
}
