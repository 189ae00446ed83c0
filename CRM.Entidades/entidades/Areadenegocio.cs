using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;
using Newtonsoft.Json;

namespace CRM.Entidades.entidades
{
    [Table("AREADENEGOCIO")]
    public class Areadenegocio : SyncEntity
    {
        [Key] [Column("IDAREADENEGOCIO")]
        public long idareadenegocio { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CODIGO")]
        public int? Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [NotMapped] [JsonIgnore]
        public string descricao { get => Descricao; set => Descricao = value; }
        public override string ToString() => Descricao;
    }
}
