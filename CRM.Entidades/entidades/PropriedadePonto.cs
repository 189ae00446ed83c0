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
        [Column("ALTITUDE")]
        public string Altitude { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDPROPRIEDADE")]
        public long IDPropriedade { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
        [Column("LATITUDE")]
        public string Latitude { get; set; }
        [Column("LONGITUDE")]
        public string Longitude { get; set; }
        [NotMapped]
        public string Observacao { get; set; }
        [Column("ORDEM")]
        public int Ordem { get; set; }
        [Column("PONTOINICIO")]
        public int PontoInicio { get; set; }
    }
}
