using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ETAPALEAD")]
    public class EtapaLead : SyncEntity
    {
        [Key] [Column("IDETAPALEAD")]
        public long IDEtapaLead { get; set; }
        [Column("ATIVO")]
        public bool Ativo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }

        public override string ToString() => Descricao;
    }
}
