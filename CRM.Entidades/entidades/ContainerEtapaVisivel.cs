using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONTAINERETAPAVISIVEL")]
    public class ContainerEtapaVisivel : SyncEntity
    {
        [Key] [Column("IDCONTAINERETAPAVISIVEL")]
        public long IDContainerEtapaVisivel { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("PAGE")]
        public string Page { get; set; }
    }
}
