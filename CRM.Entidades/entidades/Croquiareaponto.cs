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
        [NotMapped]
        public string Altitude { get; set; }
        [Column("DISTANCIA")]
        public double Distancia { get; set; }
        [NotMapped]
        public string Latitude { get; set; }
        [NotMapped]
        public string Longitude { get; set; }
        [Column("ORDEM")]
        public int Ordem { get; set; }
        [Column("PONTOINICIO")]
        public int Pontoinicio { get; set; }
        [Column("IDCROQUIAREA")]
        public long idcroquiarea { get; set; }
    }
}
