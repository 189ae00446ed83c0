using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADEFUNIL")]
    public class OportunidadeFunil : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADEFUNIL")]
        public long IDOportunidadeFunil { get; set; }
        /// <summary>The funnel's stages (OportunidadeBO.GetFunisByUsuarioContexto fills them).</summary>
        [NotMapped]
        public System.Collections.Generic.List<OportunidadeFunilEtapa> ListaEtapas { get; set; } = new System.Collections.Generic.List<OportunidadeFunilEtapa>();
        [NotMapped]
        public string Nome { get; set; }
        [Column("IDOPORTUNIDADE_FUNIL")]
        public long idoportunidade_funil { get; set; }
        public override string ToString() => Nome;
    }
}
