using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADECONFIGURADOROBRIGATORIEDADEPORETAPA")]
    public class OportunidadeConfiguradorObrigatoriedadePorEtapa : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADECONFIGURADOROBRIGATORIEDADEPORETAPA")]
        public long IDOportunidadeConfiguradorObrigatoriedadePorEtapa { get; set; }
        [NotMapped]
        public int Ativo { get; set; }
        [Column("IDOPORTUNIDADECONFIGOBRIGATORIEDADEETAPA")]
        public long IDOportunidadeConfigObrigatoriedadeEtapa { get; set; }
        [Column("IDOPORTUNIDADEFUNILETAPA")]
        public long IDOportunidadeFuniletapa { get; set; }
        [Column("OPORTUNIDADECONTATO")]
        public string OportunidadeContato { get; set; }
        [Column("OPORTUNIDADELOCAL")]
        public string OportunidadeLocal { get; set; }
        [Column("OPORTUNIDADEORIGEM")]
        public string OportunidadeOrigem { get; set; }
        [Column("OPORTUNIDADEPROBABILIDADEDEFECHAMENTO")]
        public string OportunidadeProbabilidadeDeFechamento { get; set; }
        [Column("OPORTUNIDADEVALOR")]
        public decimal OportunidadeValor { get; set; }
    }
}
