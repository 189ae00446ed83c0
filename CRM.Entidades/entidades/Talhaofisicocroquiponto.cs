using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TALHAOFISICOCROQUIPONTO")]
    public class Talhaofisicocroquiponto : SyncEntity
    {
        [Key] [Column("IDTALHAOFISICOCROQUIPONTO")]
        public long IDTalhaoFisicoCroquiPonto { get; set; }
        [Column("ALTITUDE")]
        public string Altitude { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }
        [Column("LATITUDE")]
        public string Latitude { get; set; }
        [Column("LONGITUDE")]
        public string Longitude { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
        [Column("PONTOINICIO")]
        public int? PontoInicio { get; set; }
        [Column("ZINDEX")]
        public string Zindex { get; set; }
    }
}
