using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPOPARCEIRO")]
    public class Tipoparceiro : SyncEntity
    {
        [Key] [Column("IDTIPOPARCEIRO")]
        public long IDTipoParceiro { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CODIGO")]
        public int? Codigo { get; set; }
        [Column("COR")]
        public string Cor { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("USINA")]
        public string Usina { get; set; }
    }
}
