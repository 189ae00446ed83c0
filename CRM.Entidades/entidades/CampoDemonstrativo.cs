using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVO")]
    public class CampoDemonstrativo : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVO")]
        public long IDCampoDemonstrativo { get; set; }
        [Column("AREACAMPODEMONSTRATIVO")]
        public decimal AreaCampoDemonstrativo { get; set; }
        [Column("ASSINATURA")]
        public byte[] Assinatura { get; set; }
        [Column("CICLO")]
        public decimal? Ciclo { get; set; }
        [NotMapped]
        public Cidade CidadeEntidade { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("CONTATO")]
        public string Contato { get; set; }
        [NotMapped]
        public Contato ContatoEntidade { get; set; }
        [Column("CULTIVAR")]
        public string Cultivar { get; set; }
        [Column("DATACOLHEITA")]
        public DateTime? DataColheita { get; set; }
        [Column("DATAHORAALTERACAO")]
        public DateTime? DataHoraAlteracao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAINICIOTRATAMENTO")]
        public DateTime? DataInicioTratamento { get; set; }
        [Column("DATAPLANTIO")]
        public DateTime? DataPlantio { get; set; }
        [Column("EMAIL")]
        public string Email { get; set; }
        [Column("ENDERECO")]
        public string Endereco { get; set; }
        [Column("ESPACAMENTO")]
        public string Espacamento { get; set; }
        [NotMapped]
        public Filial FilialEntidade { get; set; }
        [Column("IDCIDADE")]
        public long? IDCidade { get; set; }
        [Column("IDCONTATO")]
        public long? IDContato { get; set; }
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [Column("IDPARCEIROCANAL")]
        public long? IDParceiroCanal { get; set; }
        [Column("IDPEDIDO")]
        public long? IDPedido { get; set; }
        [Column("IDPOTENCIALNIVELTECNOLOGICO")]
        public long? IDPotencialNivelTecnologico { get; set; }
        [Column("IDPROPRIEDADE")]
        public long IDPropriedade { get; set; }
        [Column("IDREGIAO")]
        public long? IDRegiao { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("IDTIPODEPLANTIO")]
        public long? IDTipoDePlantio { get; set; }
        [Column("IDUNIDADEMEDIDA")]
        public long? IDUnidadeMedida { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("JUSTIFICATIVAAREA")]
        public decimal JustificativaArea { get; set; }
        [Column("JUSTIFICATIVACANCELAMENTO")]
        public string JustificativaCancelamento { get; set; }
        [NotMapped]
        public List<CampoDemonstrativoProduto> ListaProduto { get; set; }
        [NotMapped]
        public List<object> ListaProdutoConcorrente { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("OBSERVACAORESULTADO")]
        public string ObservacaoResultado { get; set; }
        [NotMapped]
        public ParceiroCanal ParceiroCanalEntidade { get; set; }
        [NotMapped]
        public Parceiro ParceiroEntidade { get; set; }
        [NotMapped]
        public Potencialniveltecnologico PotencialNivelTecnologicoEntidade { get; set; }
        [Column("POTENCIALNIVELTECNOLOGICO")]
        public string Potencialniveltecnologico { get; set; }
        [Column("PRODUTIVIDADECONCORRENTE")]
        public decimal? ProdutividadeConcorrente { get; set; }
        [Column("PRODUTIVIDADEPRODUTOS")]
        public decimal? ProdutividadeProdutos { get; set; }
        [NotMapped]
        public Propriedade PropriedadeEntidade { get; set; }
        [NotMapped]
        public Regiao RegiaoEntidade { get; set; }
        [Column("RESULTADOFINAL")]
        public int? ResultadoFinal { get; set; }
        [Column("SAFRA")]
        public string Safra { get; set; }
        [NotMapped]
        public Safra SafraEntidade { get; set; }
        [Column("SITUACAO")]
        public int Situacao { get; set; }
        [Column("SOMENTELEITURA")]
        public bool SomenteLeitura { get; set; }
        [Column("TELEFONE")]
        public string Telefone { get; set; }
        [NotMapped]
        public Tipodeplantio TipoDePlantioEntidade { get; set; }
        [Column("UNIDADEDEMEDIDA")]
        public string UnidadeDeMedida { get; set; }
        [Column("UNIDADEDEMEDIDAESPACAMENTOENTIDADE")]
        public string UnidadeDeMedidaEspacamentoEntidade { get; set; }
        [NotMapped]
        public UnidadeDeMedida UnidadeMedidaEntidade { get; set; }
        [Column("USUARIOCADASTROENTIDADE")]
        public string UsuarioCadastroEntidade { get; set; }
        [Column("USUARIOCANCELAMENTOENTIDADE")]
        public string UsuarioCancelamentoEntidade { get; set; }
        [Column("USUARIORESPONSAVELENTIDADE")]
        public string UsuarioResponsavelEntidade { get; set; }
        [Column("VARIEDADEENTIDADE")]
        public string VariedadeEntidade { get; set; }
    }
}
