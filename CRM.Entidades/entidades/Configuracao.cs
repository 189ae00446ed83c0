using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;
using Newtonsoft.Json;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURACOES")]
    public class Configuracao : SyncEntity
    {
        [Key] [Column("IDCONFIGURACAO")]
        public long IDConfiguracao { get; set; }
        [Column("CHAVE")]
        public string Chave { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("VALOR")]
        public string Valor { get; set; }
        [NotMapped] [JsonIgnore]
        public string valor { get => Valor; set => Valor = value; }
    }
}
