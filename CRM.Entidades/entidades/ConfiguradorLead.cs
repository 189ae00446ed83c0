using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORLEAD")]
    public class ConfiguradorLead : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORLEAD")]
        public long IDConfiguradorLead { get; set; }
        [Column("CELULARNOMENCLATURA")]
        public string CelularNomenclatura { get; set; }
        [Column("EMAILNOMENCLATURA")]
        public string EmailNomenclatura { get; set; }
        [Column("PRODUTOSEXIBIR")]
        public ConfiguracaoExibicaoSeletor ProdutosExibir { get; set; }
        [Column("TELEFONENOMENCLATURA")]
        public string TelefoneNomenclatura { get; set; }
    }
}
