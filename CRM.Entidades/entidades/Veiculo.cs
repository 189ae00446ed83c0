using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("VEICULO")]
    public class Veiculo : SyncEntity
    {
        [Key] [Column("IDVEICULO")]
        public long idveiculo { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("MODELO")]
        public string Modelo { get; set; }
        [Column("PLACA")]
        public string Placa { get; set; }
    }
}
