using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FUNILAREADENEGOCIO")]
    public class FunilAreaDeNegocio : SyncEntity
    {
        [Key] [Column("IDFUNILAREADENEGOCIO")]
        public long IDFunilAreaDeNegocio { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("FIMVIGENCIA")]
        public string FimVigencia { get; set; }
        [Column("IDAREADENEGOCIO")]
        public long IDAreaDeNegocio { get; set; }
        [Column("IDOPORTUNIDADE_FUNIL")]
        public long IDOportunidade_Funil { get; set; }
        [Column("INICIOVIGENCIA")]
        public string InicioVigencia { get; set; }
    }
}
