using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ESTAGIO")]
    public class Estagio : SyncEntity
    {
        [Key] [Column("IDESTAGIO")]
        public long IDEstagio { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDCULTURA")]
        public long? IDCultura { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("MULTISELETORCHECKED")]
        public bool MultiSeletorChecked { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("SIGLA")]
        public string Sigla { get; set; }
        [Column("CAMPODEMONSTRATIVO")]
        public bool? CampoDemonstrativo { get; set; }
    }
}
