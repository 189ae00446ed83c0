using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;
using Newtonsoft.Json;

namespace CRM.Entidades.entidades
{
    [Table("AGENTE")]
    public class Agente : SyncEntity
    {
        [Key] [Column("IDAGENTE")]
        public long IDAgente { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [NotMapped]
        public decimal Participacao { get; set; }
        [NotMapped] [JsonIgnore]
        public long idAgente { get => IDAgente; set => IDAgente = value; }
        [NotMapped] [JsonIgnore]
        public string nome { get => Nome; set => Nome = value; }
        public override string ToString() => Nome;
    }
}
