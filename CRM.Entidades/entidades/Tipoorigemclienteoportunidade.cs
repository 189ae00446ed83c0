using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPOORIGEMCLIENTEOPORTUNIDADE")]
    public class Tipoorigemclienteoportunidade : SyncEntity
    {
        [Key] [Column("IDTIPOORIGEMCLIENTEOPORTUNIDADE")]
        public long idtipoorigemclienteoportunidade { get; set; }
        [Column("ATIVO")]
        public int? Ativo { get; set; }
        [Column("CLIENTE", TypeName = "NUMERIC")]
        public string Cliente { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("LEAD")]
        public int Lead { get; set; }
        public override string ToString() => Descricao;
    }
}
