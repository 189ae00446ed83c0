using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ICMSPORESTADO")]
    public class IcmsPorEstado : SyncEntity
    {
        [Key] [Column("IDICMSPORESTADO")]
        public long IDIcmsPorEstado { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("IDUNIDADEFEDERATIVADESTINO")]
        public long? IDUnidadeFederativaDestino { get; set; }
        [Column("IDUNIDADEFEDERATIVAORIGEM")]
        public long? IDUnidadeFederativaOrigem { get; set; }
        [Column("ICMS")]
        public string Icms { get; set; }
    }
}
