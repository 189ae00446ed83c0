using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PAPELPROCESSO")]
    public class PapelProcesso : SyncEntity
    {
        [Key] [Column("IDPAPELPROCESSO")]
        public long IDPapelProcesso { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
