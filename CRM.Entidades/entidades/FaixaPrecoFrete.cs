using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FAIXAPRECOFRETE")]
    public class FaixaPrecoFrete : SyncEntity
    {
        [Key] [Column("IDFAIXAPRECOFRETE")]
        public long IDFaixaPrecoFrete { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DISTANCIAIDAVOLTA")]
        public string Distanciaidavolta { get; set; }
        [Column("IDCIDADEDESTINO")]
        public long? IDCidadeDestino { get; set; }
        [Column("IDCIDADEENTREGA")]
        public long? IDCidadeEntrega { get; set; }
        [Column("IDCIDADEORIGEM")]
        public long? IDCidadeOrigem { get; set; }
        [Column("IDFILIALENTREGA")]
        public long? IDFilialEntrega { get; set; }
        [Column("IDLOCALENTREGA")]
        public long? IDLocalEntrega { get; set; }
        [Column("IDREGISTRANTE")]
        public long? IDRegistrante { get; set; }
        [Column("IDTABELAPRECOFRETE")]
        public long? IDTabelaPrecoFrete { get; set; }
        [Column("IDTIPOVEICULO")]
        public long? IDTipoVeiculo { get; set; }
        [Column("IDUNIDADEFEDERATIVADESTINO")]
        public long? IDUnidadeFederativaDestino { get; set; }
        [Column("IDUNIDADEFEDERATIVAORIGEM")]
        public long? IDUnidadeFederativaOrigem { get; set; }
        [Column("PRECO")]
        public decimal? Preco { get; set; }
        [Column("PRECOFRETECARGA")]
        public decimal? Precofretecarga { get; set; }
        [Column("TIPOFRETE")]
        public int? TipoFrete { get; set; }
        [Column("VALORFINAL")]
        public decimal? ValorFinal { get; set; }
        [Column("VALORKM")]
        public decimal? Valorkm { get; set; }
        /// <summary>Kilometres of the band that are not charged.</summary>
        [Column("BONIFICACAOKM")]
        public decimal? BonificacaoKM { get; set; }
    }
}
