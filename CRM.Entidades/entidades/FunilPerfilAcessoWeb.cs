using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FUNILPERFILACESSOWEB")]
    public class FunilPerfilAcessoWeb : SyncEntity
    {
        [Key] [Column("IDFUNILPERFILACESSOWEB")]
        public long IDFunilPerfilAcessoWeb { get; set; }
        [Column("IDOPORTUNIDADE_FUNIL")]
        public long? IDOportunidade_Funil { get; set; }
    }
}
