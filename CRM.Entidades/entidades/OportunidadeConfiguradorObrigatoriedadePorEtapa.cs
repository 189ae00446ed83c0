using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADECONFIGOBRIGATORIEDADEETAPA")]
    public class OportunidadeConfiguradorObrigatoriedadePorEtapa : SyncEntity
    {
        [Column("ATIVO")]
        public int Ativo { get; set; }
        [Key] [Column("IDOPORTUNIDADECONFIGOBRIGATORIEDADEETAPA")]
        public long IDOportunidadeConfigObrigatoriedadeEtapa { get; set; }
        [Column("IDOPORTUNIDADEFUNILETAPA")]
        public long IDOportunidadeFuniletapa { get; set; }
        [Column("OPORTUNIDADECONTATO")]
        public OportunidadeConfiguradorObrigatoriedadeValorEnum OportunidadeContato { get; set; }
        [Column("OPORTUNIDADELOCAL")]
        public OportunidadeConfiguradorObrigatoriedadeValorEnum OportunidadeLocal { get; set; }
        [Column("OPORTUNIDADEORIGEM")]
        public OportunidadeConfiguradorObrigatoriedadeValorEnum OportunidadeOrigem { get; set; }
        [Column("OPORTUNIDADEPROBABILIDADEDEFECHAMENTO")]
        public OportunidadeConfiguradorObrigatoriedadeValorEnum OportunidadeProbabilidadeDeFechamento { get; set; }
        [Column("OPORTUNIDADEVALOR")]
        public OportunidadeConfiguradorObrigatoriedadeValorEnum OportunidadeValor { get; set; }
        [Column("OPORTUNIDADEPRODUTO")] [SqliteDefault("0")]
        public OportunidadeConfiguradorObrigatoriedadeValorEnum OportunidadeProduto { get; set; }
        [Column("OPORTUNIDADEDATAFECHAMENTOESPERADA")] [SqliteDefault("0")]
        public OportunidadeConfiguradorObrigatoriedadeValorEnum OportunidadeDataFechamentoEsperada { get; set; }
        [Column("REVENDA")] [SqliteDefault("0")]
        public OportunidadeConfiguradorObrigatoriedadeValorEnum Revenda { get; set; }
        [Column("VENDEDORREVENDA")] [SqliteDefault("0")]
        public OportunidadeConfiguradorObrigatoriedadeValorEnum VendedorRevenda { get; set; }
        [Column("TELEFONEVENDEDORREVENDA")] [SqliteDefault("0")]
        public OportunidadeConfiguradorObrigatoriedadeValorEnum TelefoneVendedorRevenda { get; set; }
    }
}
