using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FUNILPERFILACESSOMOVEL")]
    public class FunilPerfilAcessoMovel : SyncEntity
    {
        [Key] [Column("IDFUNILPERFILACESSOMOVEL")]
        public long IDFunilPerfilAcessoMovel { get; set; }
        [Column("FIMVIGENCIA")]
        public string FimVigencia { get; set; }
        [Column("IDOPORTUNIDADE_FUNIL")]
        public long? IDOportunidade_Funil { get; set; }
        [Column("IDPERFILACESSOWEB")]
        public long? IDPerfilAcessoWEB { get; set; }
        [Column("INICIOVIGENCIA")]
        public string InicioVigencia { get; set; }
    }
}
