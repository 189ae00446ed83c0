using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;
using Newtonsoft.Json;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVO")]
    public class CampoDemonstrativo : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVO")]
        public long IDCampoDemonstrativo { get; set; }
        [Column("AREACAMPODEMONSTRATIVO")]
        public decimal AreaCampoDemonstrativo { get; set; }
        [NotMapped]
        public byte[] Assinatura { get; set; }
        [NotMapped]
        public decimal? Ciclo { get; set; }
        [NotMapped]
        public Cidade CidadeEntidade { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [NotMapped]
        public string Contato { get; set; }
        [NotMapped]
        public Contato ContatoEntidade { get; set; }
        [NotMapped]
        public string Cultivar { get; set; }
        [Column("DATACOLHEITA")]
        public DateTime? DataColheita { get; set; }
        [NotMapped]
        public DateTime? DataHoraAlteracao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAINICIOTRATAMENTO")]
        public DateTime? DataInicioTratamento { get; set; }
        [NotMapped]
        public DateTime? DataPlantio { get; set; }
        [NotMapped]
        public string Email { get; set; }
        [NotMapped]
        public string Endereco { get; set; }
        [NotMapped]
        public string Espacamento { get; set; }
        [NotMapped]
        public Filial FilialEntidade { get; set; }
        [NotMapped]
        public long? IDCidade { get; set; }
        [Column("IDCONTATO")]
        public long? IDContato { get; set; }
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [NotMapped]
        public long? IDParceiroCanal { get; set; }
        [Column("IDPEDIDO")]
        public long? IDPedido { get; set; }
        [NotMapped]
        public long? IDPotencialNivelTecnologico { get; set; }
        [Column("IDPROPRIEDADE")]
        public long? IDPropriedade { get; set; }
        [NotMapped]
        public long? IDRegiao { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [NotMapped]
        public long? IDTipoDePlantio { get; set; }
        [NotMapped]
        public long? IDUnidadeMedida { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("IDUSUARIORESPONSAVEL")]
        public long? IDUsuarioResponsavel { get; set; }
        [Column("JUSTIFICATIVAAREA")]
        public string JustificativaArea { get; set; }
        [Column("JUSTIFICATIVACANCELAMENTO")]
        public string JustificativaCancelamento { get; set; }
        [NotMapped]
        public List<CampoDemonstrativoProduto> ListaProduto { get; set; } = new List<CampoDemonstrativoProduto>();
        [NotMapped]
        public List<CampoDemonstrativoProdutoConcorrente> ListaProdutoConcorrente { get; set; } = new List<CampoDemonstrativoProdutoConcorrente>();
        [NotMapped]
        public string Observacao { get; set; }
        [Column("OBSERVACAORESULTADO")]
        public string ObservacaoResultado { get; set; }
        [NotMapped]
        public ParceiroCanal ParceiroCanalEntidade { get; set; }
        [NotMapped]
        public Parceiro ParceiroEntidade { get; set; }
        [NotMapped]
        public Potencialniveltecnologico PotencialNivelTecnologicoEntidade { get; set; }
        /// <summary>The technology-level potential chosen for the field (its id).</summary>
        [Column("POTENCIALNIVELTECNOLOGICO")]
        public long Potencialniveltecnologico { get; set; }
        [Column("PRODUTIVIDADECONCORRENTE")]
        public decimal? ProdutividadeConcorrente { get; set; }
        [Column("PRODUTIVIDADEPRODUTOS")]
        public decimal? ProdutividadeProdutos { get; set; }
        [NotMapped]
        public Propriedade PropriedadeEntidade { get; set; }
        [NotMapped]
        public Regiao RegiaoEntidade { get; set; }
        [Column("RESULTADOFINAL")]
        public CampoDemonstrativoResultadoFinal? ResultadoFinal { get; set; }
        [NotMapped] [JsonIgnore]
        public long Safra { get => IDSafra ?? 0; set => IDSafra = value; }
        [NotMapped]
        public Safra SafraEntidade { get; set; }
        [Column("SITUACAO")]
        public CampoDemonstrativoStatus Situacao { get; set; } = CampoDemonstrativoStatus.Rascunho;
        [Column("SITUACAOCAMPODEMONSTRATIVO")]
        public int? SituacaoCampoDemonstrativo { get; set; }
        [NotMapped]
        public bool SomenteLeitura { get; set; }
        [NotMapped]
        public string Telefone { get; set; }
        [NotMapped]
        public Tipodeplantio TipoDePlantioEntidade { get; set; }
        [NotMapped]
        public long UnidadeDeMedida { get; set; }
        [NotMapped]
        public UnidadeDeMedida UnidadeDeMedidaEspacamentoEntidade { get; set; }
        [NotMapped]
        public UnidadeDeMedida UnidadeMedidaEntidade { get; set; }
        [NotMapped]
        public Usuario UsuarioCadastroEntidade { get; set; }
        [NotMapped]
        public Usuario UsuarioCancelamentoEntidade { get; set; }
        [NotMapped]
        public Usuario UsuarioResponsavelEntidade { get; set; }
        [NotMapped]
        public Variedade VariedadeEntidade { get; set; }

        /// <summary>While a draft or returned for correction, the field's data may still change.</summary>
        [NotMapped]
        public bool estaPendente => Situacao == CampoDemonstrativoStatus.Rascunho || Situacao == CampoDemonstrativoStatus.Devolvido;

        /// <summary>The field's region (a mesoregion), as IDRegiao.</summary>
        [NotMapped]
        public long IDMesoregiao { get { return IDRegiao ?? 0; } set { IDRegiao = value; } }

        /// <summary>The sales channel, as IDParceiroCanal (0 for none).</summary>
        [NotMapped]
        public long idCanal { get { return IDParceiroCanal ?? 0; } set { IDParceiroCanal = value; } }

        /// <summary>The planting type, as IDTipoDePlantio (0 for none).</summary>
        [NotMapped]
        public long IDTipodeplantio { get { return IDTipoDePlantio ?? 0; } set { IDTipoDePlantio = value; } }

        /// <summary>For a field copied from another, where the original one's record came from.</summary>
        [NotMapped]
        public string OriginalIDCampodemoPath { get; set; }
    }
}
