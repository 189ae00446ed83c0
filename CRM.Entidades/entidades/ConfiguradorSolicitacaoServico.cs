using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLICITACAOSERVICO")]
    public class ConfiguradorSolicitacaoServico : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLICITACAOSERVICO")]
        public long IDConfiguradorSolicitacaoServico { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("MAQUINAPARADA")]
        public SSSolicitacao_Exibicao MaquinaParada { get; set; }
    }
}
