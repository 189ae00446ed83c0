using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PLANODEINSUMO")]
    public class Planodeinsumo : SyncEntity
    {
        [Key] [Column("IDPLANODEINSUMO")]
        public long IDPlanoDeInsumo { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("FRETECIF")]
        public string Fretecif { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDNIVELTECNOLOGICO")]
        public long? IDNivelTecnologico { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDPOTENCIALNIVELTECNOLOGICO")]
        public long? IDPotencialNivelTecnologico { get; set; }
        [Column("IDPROPRIEDADE")]
        public long? IDPropriedade { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("IDTIPOPARCEIRO")]
        public long? IDTipoParceiro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
        [Column("IDVINCULOIMOBILIARIO")]
        public long? IDVinculoImobiliario { get; set; }
        [Column("IDUNIDADEDEMEDIDAAREA")]
        public long? Idunidadedemedidaarea { get; set; }
        [Column("IDUNIDADEMEDPRODUTIVIDADE")]
        public long? Idunidademedprodutividade { get; set; }
        [Column("METACIF")]
        public string Metacif { get; set; }
        [Column("METAFOB")]
        public string Metafob { get; set; }
        [Column("METATERCEIRO")]
        public string Metaterceiro { get; set; }
        [Column("OBSERVACAOSERVICO")]
        public string Observacaoservico { get; set; }
        [Column("POTENCIALDECOMPRA")]
        public string PotencialDeCompra { get; set; }
        [Column("POTENCIALDECOMPRATOTAL")]
        public decimal? PotencialDeCompraTotal { get; set; }
        [Column("POTENCIALDECOMPRATOTALDOLAR")]
        public decimal? PotencialdeCompraTotalDolar { get; set; }
        [Column("POTENCIALDECOMPRADOLAR")]
        public string Potencialdecompradolar { get; set; }
        [Column("PRESTACAOSERVICO")]
        public string Prestacaoservico { get; set; }
        [Column("PRODUCAOFIDELIZADA")]
        public string Producaofidelizada { get; set; }
        [Column("PRODUTIVIDADEPREVISTA", TypeName = "NUMERIC")]
        public decimal? ProdutividadePrevista { get; set; }
        [Column("QUANTIDADESERVICO")]
        public decimal? Quantidadeservico { get; set; }
        [Column("TAXASERVICO")]
        public decimal? Taxaservico { get; set; }
        [Column("VOLUMETON")]
        public decimal? Volumeton { get; set; }
    }
}
