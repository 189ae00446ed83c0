using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PROPRIEDADEPONTO")]
    public class PropriedadePonto : SyncEntity
    {
        [Key] [Column("IDPROPRIEDADEPONTO")]
        public long IDPropriedadePonto { get; set; }
        [NotMapped]
        public string Altitude { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        [Column("IDPROPRIEDADE")]
        public long IDPropriedade { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }
        [NotMapped]
        public long IDUsuario { get; set; }
        [Column("LATITUDE")]
        public string Latitude { get; set; }
        [Column("LONGITUDE")]
        public string Longitude { get; set; }
        [NotMapped]
        public string Observacao { get; set; }
        [NotMapped]
        public int Ordem { get; set; }
        [NotMapped]
        public int PontoInicio { get; set; }
    }
}
