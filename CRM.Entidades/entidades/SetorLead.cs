using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>The business sector a lead is in (LEAD.IDSETORLEAD).</summary>
    [Table("SETORLEAD")]
    public class SetorLead : SyncEntity
    {
        [Key] [Column("IDSETORLEAD")]
        public long IDSetorLead { get; set; }
        [Column("ATIVO")] [SqliteDefault("1")]
        public bool Ativo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }

        public override string ToString() => Descricao;
    }
}
