using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPODEJUSTIFICATIVA")]
    public class Tipodejustificativa : SyncEntity
    {
        [Key] [Column("IDTIPODEJUSTIFICATIVA")]
        public long IDTipoDeJustificativa { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
    }
}
