using System.Collections.Generic;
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
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("ATRIBUIDOPARANOMENCLATURA")]
        public string AtribuidoParaNomenclatura { get; set; }
        [Column("BAIRROEXIBIR")]
        public CRM.Entidades.enums.ConfiguracaoExibicaoSeletor BairroExibir { get; set; }
        [Column("BAIRRONOMENCLATURA")]
        public string BairroNomenclatura { get; set; }
        [Column("CELULAREXIBIR")]
        public CRM.Entidades.enums.ConfiguracaoExibicaoSeletor CelularExibir { get; set; }
        [Column("CELULARNOMENCLATURA")]
        public string CelularNomenclatura { get; set; }
        [Column("CEPEXIBIR")]
        public CRM.Entidades.enums.ConfiguracaoExibicaoSeletor CepExibir { get; set; }
        [Column("CEPNOMENCLATURA")]
        public string CepNomenclatura { get; set; }
        [Column("CIDADEEXIBIR")]
        public CRM.Entidades.enums.ConfiguracaoExibicaoSeletor CidadeExibir { get; set; }
        [Column("CIDADENOMENCLATURA")]
        public string CidadeNomenclatura { get; set; }
        [Column("CONVERSOESPERMITIDAS")]
        public CRM.Entidades.enums.ConversoesPermitidasLeadEnum ConversoesPermitidas { get; set; }
        [Column("EMAILEXIBIR")]
        public CRM.Entidades.enums.ConfiguracaoExibicaoSeletor EmailExibir { get; set; }
        [Column("EMAILNOMENCLATURA")]
        public string EmailNomenclatura { get; set; }
        [Column("EMPRESAEXIBIR")]
        public CRM.Entidades.enums.ConfiguracaoExibicaoSeletor EmpresaExibir { get; set; }
        [Column("EMPRESANOMENCLATURA")]
        public string EmpresaNomenclatura { get; set; }
        [Column("ENDERECOEXIBIR")]
        public CRM.Entidades.enums.ConfiguracaoExibicaoSeletor EnderecoExibir { get; set; }
        [Column("ENDERECONOMENCLATURA")]
        public string EnderecoNomenclatura { get; set; }
        [Column("FACEBOOKEXIBIR")]
        public CRM.Entidades.enums.ConfiguracaoExibicaoSeletor FacebookExibir { get; set; }
        [Column("FACEBOOKNOMENCLATURA")]
        public string FacebookNomenclatura { get; set; }
        [Column("HOMEPAGEEXIBIR")]
        public CRM.Entidades.enums.ConfiguracaoExibicaoSeletor HomePageExibir { get; set; }
        [Column("HOMEPAGENOMENCLATURA")]
        public string HomePageNomenclatura { get; set; }
        [Column("INSTAGRAMEXIBIR")]
        public CRM.Entidades.enums.ConfiguracaoExibicaoSeletor InstagramExibir { get; set; }
        [Column("INSTAGRAMNOMENCLATURA")]
        public string InstagramNomenclatura { get; set; }
        [Column("LINKEDINEXIBIR")]
        public CRM.Entidades.enums.ConfiguracaoExibicaoSeletor LinkedinExibir { get; set; }
        [Column("LINKEDINNOMENCLATURA")]
        public string LinkedinNomenclatura { get; set; }
        [NotMapped]
        public List<ConfiguradorLeadAdicionais> ListaInformacoesAdicionais { get; set; } = new List<ConfiguradorLeadAdicionais>();
        [Column("NOMEEXIBIR")]
        public CRM.Entidades.enums.ConfiguracaoExibicaoSeletor NomeExibir { get; set; }
        [Column("NOMENOMENCLATURA")]
        public string NomeNomenclatura { get; set; }
        [Column("ORIGEMEXIBIR")]
        public CRM.Entidades.enums.ConfiguracaoExibicaoSeletor OrigemExibir { get; set; }
        [Column("ORIGEMNOMENCLATURA")]
        public string OrigemNomenclatura { get; set; }
        [Column("PRODUTOSEXIBIR")]
        public ConfiguracaoExibicaoSeletor ProdutosExibir { get; set; }
        [Column("SETOREXIBIR")]
        public CRM.Entidades.enums.ConfiguracaoExibicaoSeletor SetorExibir { get; set; }
        [Column("SETORNOMENCLATURA")]
        public string SetorNomenclatura { get; set; }
        [Column("TELEFONEEXIBIR")]
        public CRM.Entidades.enums.ConfiguracaoExibicaoSeletor TelefoneExibir { get; set; }
        [Column("TELEFONENOMENCLATURA")]
        public string TelefoneNomenclatura { get; set; }
        [Column("EXIBIRMENSAGEMADICIONAROPORTUNIDADEAOCONVERTER")]
        public SimNaoEnum ExibirMensagemAdicionarOportunidadeAoConverter { get; set; }
    }
}
