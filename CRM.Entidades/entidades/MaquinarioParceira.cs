using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MAQUINARIOPARCEIRA")]
    public class MaquinarioParceira : SyncEntity
    {
        [Key] [Column("IDMAQUINARIOPARCEIRA")]
        public long IDMaquinarioParceira { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [NotMapped]
        public string Marca { get; set; }
        [Column("MODELO")]
        public string Modelo { get; set; }
        [NotMapped]
        public string Monitor { get; set; }
        /// <summary>Make and model of the machine.</summary>
        [NotMapped]
        public string Descricao => $"{Marca} {Modelo}".Trim();
    }
}
