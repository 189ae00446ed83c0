using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIROCANAL")]
    public class ParceiroCanal : SyncEntity
    {
        [Key] [Column("IDPARCEIROCANAL")]
        public long IDParceiroCanal { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDPARCEIROCLIENTE")]
        public long? Idparceirocliente { get; set; }
        [NotMapped]
        public string nomeCliente { get; set; }
        public override string ToString() => Descricao;
    }
}
