using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MODALIDADEFINANCIAMENTO")]
    public class ModalidadeFinanciamento : SyncEntity
    {
        [Key] [Column("IDMODALIDADEFINANCIAMENTO")]
        public long IDModalidadeFinanciamento { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CODIGO")]
        public decimal? Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }

        public override string ToString()
        {
            return Descricao;
        }
    }
}
