using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("GRUPOPARCEIRO")]
    public class Grupoparceiro : SyncEntity
    {
        [Key] [Column("IDGRUPOPARCEIRO")]
        public long IDGrupoParceiro { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CODIGO")]
        public long? Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
    }
}
