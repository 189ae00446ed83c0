using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECO")]
    public class PVTabelaPreco : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECO")]
        public long IDPVTabelaPreco { get; set; }
        /// <summary>The table's items read with it (a price search fills the ones it found).</summary>
        [NotMapped]
        public System.Collections.Generic.List<PVTabelaPrecoItem> ListPVTabelaPrecoItem { get; set; } = new System.Collections.Generic.List<PVTabelaPrecoItem>();
        [Column("ANTECIPACAOMODALIDADECALCULO")]
        public string Antecipacaomodalidadecalculo { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [NotMapped]
        public DateTime DataFinal { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime DataHoraInicioVigencia { get; set; }
        [NotMapped]
        public DateTime DataInicial { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DIASPREV")]
        public double DiasPrev { get; set; }
        [Column("DISPONIVEL")]
        public int Disponivel { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDPVMOEDA")]
        public long IDPVMoeda { get; set; }
        [Column("IDREGRADESCONTO")]
        public long? IDRegraDesconto { get; set; }
        [Column("IDTABELAPRECO")]
        public long IDTabelaPreco { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [Column("MULTIMOEDA")]
        public int MultiMoeda { get; set; }
        [NotMapped]
        public PVMoeda PVMoedaEntidade { get; set; }
        [Column("POSTECIPACAOMODALIDADECALCULO")]
        public string Postecipacaomodalidadecalculo { get; set; }
        [Column("TABELAPRECOFRETECONDICAO")]
        public decimal? Tabelaprecofretecondicao { get; set; }
        /// <summary>0 normal orders, 1 barter orders, 2 both (the payment-term search filters on it).</summary>
        [Column("TABELAPRECOTROCA")]
        public int? TabelaPrecoTroca { get; set; }
        [Column("TIPODESCONTOPADRAO")]
        public TipoDescontoPadrao TipoDescontoPadrao { get; set; }
        [Column("TIPODESCONTOPADRAOCOMERCIAL")]
        public bool TipoDescontoPadraoComercial { get; set; }
        [Column("TIPODESCONTOPADRAOCOMERCIALOFERTA")]
        public bool TipoDescontoPadraoComercialOferta { get; set; }
        [Column("TIPODESCONTOPADRAOINCONDICIONAL")]
        public bool TipoDescontoPadraoIncondicional { get; set; }
        [Column("TP")]
        public string Tp { get; set; }

        /// <summary>
        /// The table as the item screen lists it: its description, its term in days and, when the
        /// payment condition charges interest, that interest (with the given decimal places).
        /// </summary>
        public string DescricaoComPrazoEValorAdicional(PVCondicaoPagamento pvCondicaoPagamento = null, int casasDecimais = 2)
        {
            string Texto = Descricao;
            if (DiasPrev > 0)
                Texto += $" - {DiasPrev:0} dias";
            decimal Juros = pvCondicaoPagamento?.TaxaDeJuros ?? 0m;
            if (Juros > 0m)
                Texto += " + " + Math.Round(Juros, casasDecimais).ToString("N" + casasDecimais) + "% a.m.";
            return Texto;
        }
        /// <summary>The region the price table applies to, when loaded.</summary>
        [NotMapped]
        public Regiao Regiao { get; set; }
        public override string ToString() => Descricao;
    }
}
