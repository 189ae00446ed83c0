using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CROQUIAREAPONTO")]
    public class Croquiareaponto : SyncEntity
    {
        [Key] [Column("IDCROQUIAREAPONTO")]
        public long idcroquiareaponto { get; set; }
        [Column("ALTITUDE")]
        public string Altitude { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DISTANCIA")] [SqliteDefault("0")]
        public double Distancia { get; set; }
        [Column("LATITUDE")]
        public string Latitude { get; set; }
        [Column("LONGITUDE")]
        public string Longitude { get; set; }
        [Column("ORDEM")]
        public int Ordem { get; set; }
        [Column("PONTOINICIO")]
        public int Pontoinicio { get; set; }
        [Column("IDCROQUIAREA")]
        public long idcroquiarea { get; set; }
    }
}
