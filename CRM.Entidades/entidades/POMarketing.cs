using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETING")]
    public class POMarketing : SyncEntity
    {
        [Key] [Column("IDPOMARKETING")]
        public long IDPOMarketing { get; set; }
        [Column("ANO")]
        public string Ano { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDREGIAO")]
        public long? IDRegiao { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
    }
}
