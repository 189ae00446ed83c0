/*
 * Holds one item of a PlanoDeInsumoParceiro as a SQLite-mapped record: its package, price list and
 * product references, status and type, payment, delivery and bonus dates, and a chain of optional
 * prices, discounts, percentages and totals. New instances start with IDItemPlanoDeInsumoParceiro
 * at -1, Situacao "APROVADO", Tipo "VENDA", and both registration timestamps read from
 * Contexto.Instance.DataHoraAtual. Both Equals overloads and GetHashCode work over the same set of
 * 42 properties, so two items count as equal only when every one of those values matches. The
 * novo, excluido and alterado flags, DataDeEntrega and DataRecebimento lie outside that set.
 */
using System;
using SQLite;
using System.Xml.Serialization;

namespace com.pelnedex.crm.domain.planoinsumos
{
    public class ItemPlanoDeInsumoParceiro
    {
        /// <summary>
        /// Starts at -1, so an item whose ID is never assigned carries -1 into Equals and
        /// GetHashCode like any other value.
        /// </summary>
        [Column("IDITEMPLANODEINSUMOPARCEIRO")]
        public long IDItemPlanoDeInsumoParceiro { get; set; } = -1;

        [Column("IDPLANODEINSUMOPARCEIRO")]
        public long IDPlanoDeInsumoParceiro { get; set; }

        [Column("IDPACOTEPLANODEINSUMO")]
        public long IDPacotePlanoDeInsumo { get; set; }

        [Column("PACOTEPLANODEINSUMO")]
        public string PacotePlanoDeInsumo { get; set; }

        [Column("IDLISTADEPRECO")]
        public long IDListaDePreco { get; set; }

        [Column("LISTADEPRECO")]
        public string ListaDePreco { get; set; }

        [Column("IDITEMLISTADEPRECO")]
        public long IDItemListaDePreco { get; set; }

        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }

        [Column("PRODUTO")]
        public string Produto { get; set; }

        /// <summary>
        /// Every new instance starts as "APROVADO" until a caller or a mapped row overwrites it
        /// after construction.
        /// </summary>
        [Column("SITUACAO")]
        public string Situacao { get; set; } = "APROVADO";

        /// <summary>
        /// Defaults to "VENDA" in the same way that Situacao defaults to "APROVADO".
        /// </summary>
        [Column("TIPO")]
        public string Tipo { get; set; } = "VENDA";

        [Column("IDENTIFICACAO")]
        public string Identificacao { get; set; }

        [Column("CONDICAOCAMPANHA")]
        public bool CondicaoCampanha { get; set; }

        /// <summary>
        /// Non-nullable here, while ItemListaDePreco declares the same column as long?, so copying
        /// that value across needs a rule for null; unset it reads 0.
        /// </summary>
        [Column("IDFILIALPREVISAOFATURAMENTO")]
        public long IDFilialPrevisaoFaturamento { get; set; }

        [Column("FILIALPREVISAOFATURAMENTO")]
        public string FilialPrevisaoFaturamento { get; set; }

        [Column("DATAPAGAMENTO")]
        public DateTime? DataPagamento { get; set; }

        [Column("DATASEGUNDOPAGAMENTO")]
        public DateTime? DataSegundoPagamento { get; set; }

        /// <summary>
        /// Not compared by Equals nor hashed, so two items that differ only in delivery date count
        /// as equal.
        /// </summary>
        [Column("DATADEENTREGA")]
        public DateTime? DataDeEntrega { get; set; }

        [Column("VALORUNITARIOTABELA")]
        public decimal? ValorUnitarioTabela { get; set; }

        [Column("PERCENTUALDESCONTOCOMERCIAL")]
        public decimal? PercentualDescontoComercial { get; set; }

        [Column("VALORDESCONTOCOMERCIAL")]
        public decimal? ValorDescontoComercial { get; set; }

        [Column("VALORUNITARIOPRATICADO")]
        public decimal? ValorUnitarioPraticado { get; set; }

        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }

        [Column("VALORTOTALADQUIRIDO")]
        public decimal? ValorTotalAdquirido { get; set; }

        [Column("VALORUNITARIOCALCULADO")]
        public decimal? ValorUnitarioCalculado { get; set; }

        [Column("VALORTOTALCALCULADO")]
        public decimal? ValorTotalCalculado { get; set; }

        [Column("PERCENTUALANTECIPACAO")]
        public decimal? PercentualAntecipacao { get; set; }

        [Column("VALORANTECIPACAO")]
        public decimal? ValorAntecipacao { get; set; }

        [Column("PERCENTUALCORRECAO")]
        public decimal? PercentualCorrecao { get; set; }

        [Column("VALORCORRECAO")]
        public decimal? ValorCorrecao { get; set; }

        [Column("PERCENTUALPONTUALIDADE")]
        public decimal? PercentualPontualidade { get; set; }

        [Column("VALORPONTUALIDADE")]
        public decimal? ValorPontualidade { get; set; }

        [Column("PERCENTUALBONUS")]
        public decimal? PercentualBonus { get; set; }

        [Column("DATABONUS")]
        public DateTime? DataBonus { get; set; }

        [Column("VALORBONUS")]
        public decimal? ValorBonus { get; set; }

        [Column("PERCENTUALPACOTE")]
        public decimal? PercentualPacote { get; set; }

        [Column("VALORPACOTE")]
        public decimal? ValorPacote { get; set; }

        [Column("VALORUNITARIOLIQUIDO")]
        public decimal? ValorUnitarioLiquido { get; set; }

        [Column("VALORTOTALLIQUIDO")]
        public decimal? ValorTotalLiquido { get; set; }

        /// <summary>
        /// Read from the shared Contexto instance once per construction, so two items built at
        /// different moments can differ here and, since Equals compares this date, be unequal even
        /// when every other value matches.
        /// </summary>
        [Column("DATACADASTRO")]
        public DateTime DataCadastro { get; set; } = CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual;

        /// <summary>
        /// Initialized like DataCadastro; nothing in this class updates it when other properties
        /// change, so callers must set it themselves.
        /// </summary>
        [Column("DATAULTIMAALTERACAO")]
        public DateTime DataUltimaAlteracao { get; set; } = CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual;

        /// <summary>
        /// Like DataDeEntrega, left out of Equals and GetHashCode.
        /// </summary>
        [Column("DATARECEBIMENTO")]
        public DateTime? DataRecebimento { get; set; }

        [Column("VALORPENDENTE")]
        public decimal? ValorPendente { get; set; }

        [Column("QTDPENDENTE")]
        public decimal? QtdPendente { get; set; }

        /// <summary>
        /// novo, excluido and alterado carry no Column attribute and are neither compared by Equals
        /// nor hashed, so toggling them never changes equality or the hash.
        /// </summary>
        public bool novo { get; set; }

        public bool excluido { get; set; }

        public bool alterado { get; set; }


        /// <summary>
        /// Returns false for null and for any object that is not an ItemPlanoDeInsumoParceiro, then
        /// compares the 42 properties one by one. Strings compare by value, nullable values are
        /// equal when both are null or both hold the same value, and DateTime values compare by
        /// ticks regardless of Kind.
        /// </summary>
        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }

            // If parameter cannot be cast to ItemPlanoDeInsumoParceiro return false.
            ItemPlanoDeInsumoParceiro p = obj as ItemPlanoDeInsumoParceiro;
            // Casting to object makes this a plain reference null test that no == operator on this
            // type could change.
            if ((object)p == null)
            {
                // An object of another type, for example an ItemListaDePreco with the same IDs, is
                // never equal to this item.
                return false;
            }

            // Return true if the fields match:
            return (this.IDItemPlanoDeInsumoParceiro == p.IDItemPlanoDeInsumoParceiro) 
                && (this.IDPlanoDeInsumoParceiro == p.IDPlanoDeInsumoParceiro)
                && (this.IDPacotePlanoDeInsumo == p.IDPacotePlanoDeInsumo) 
                && (this.PacotePlanoDeInsumo == p.PacotePlanoDeInsumo) 
                && (this.IDListaDePreco == p.IDListaDePreco) 
                && (this.ListaDePreco == p.ListaDePreco) 
                && (this.IDItemListaDePreco == p.IDItemListaDePreco) 
                && (this.IDProduto == p.IDProduto) 
                && (this.Produto == p.Produto) 
                && (this.Situacao == p.Situacao) 
                && (this.Tipo == p.Tipo) 
                && (this.Identificacao == p.Identificacao) 
                && (this.CondicaoCampanha == p.CondicaoCampanha) 
                && (this.IDFilialPrevisaoFaturamento == p.IDFilialPrevisaoFaturamento) 
                && (this.FilialPrevisaoFaturamento == p.FilialPrevisaoFaturamento) 
                && (this.DataPagamento == p.DataPagamento) 
                && (this.DataSegundoPagamento == p.DataSegundoPagamento) 
                && (this.ValorUnitarioTabela == p.ValorUnitarioTabela) 
                && (this.PercentualDescontoComercial == p.PercentualDescontoComercial) 
                && (this.ValorDescontoComercial == p.ValorDescontoComercial) 
                && (this.ValorUnitarioPraticado == p.ValorUnitarioPraticado) 
                && (this.Quantidade == p.Quantidade) 
                && (this.ValorTotalAdquirido == p.ValorTotalAdquirido) 
                && (this.ValorUnitarioCalculado == p.ValorUnitarioCalculado) 
                && (this.ValorTotalCalculado == p.ValorTotalCalculado) 
                && (this.PercentualAntecipacao == p.PercentualAntecipacao) 
                && (this.ValorAntecipacao == p.ValorAntecipacao) 
                && (this.PercentualCorrecao == p.PercentualCorrecao) 
                && (this.ValorCorrecao == p.ValorCorrecao) 
                && (this.PercentualPontualidade == p.PercentualPontualidade) 
                && (this.ValorPontualidade == p.ValorPontualidade) 
                && (this.PercentualBonus == p.PercentualBonus) 
                && (this.DataBonus == p.DataBonus) 
                && (this.ValorBonus == p.ValorBonus) 
                && (this.PercentualPacote == p.PercentualPacote) 
                && (this.ValorPacote == p.ValorPacote) 
                && (this.ValorUnitarioLiquido == p.ValorUnitarioLiquido) 
                && (this.ValorTotalLiquido == p.ValorTotalLiquido) 
                && (this.DataCadastro == p.DataCadastro) 
                && (this.DataUltimaAlteracao == p.DataUltimaAlteracao)
                && (this.ValorPendente == p.ValorPendente)
                && (this.QtdPendente == p.QtdPendente);            
        }

        /// <summary>
        /// Typed overload, chosen when the argument's static type is ItemPlanoDeInsumoParceiro; it
        /// skips the cast. It must list the same properties as Equals(object) and GetHashCode, or
        /// the result would depend on which overload the caller reaches.
        /// </summary>
        public bool Equals(ItemPlanoDeInsumoParceiro i)
        {
            // If parameter is null return false:
            if ((object)i == null)
            {
                // A null argument is never equal to an existing instance.
                return false;
            }

            // Return true if the fields match:
            return (this.IDItemPlanoDeInsumoParceiro == i.IDItemPlanoDeInsumoParceiro)
                 && (this.IDPlanoDeInsumoParceiro == i.IDPlanoDeInsumoParceiro)
                && (this.IDPacotePlanoDeInsumo == i.IDPacotePlanoDeInsumo) 
                && (this.PacotePlanoDeInsumo == i.PacotePlanoDeInsumo)
                && (this.IDListaDePreco == i.IDListaDePreco)
                 && (this.ListaDePreco == i.ListaDePreco) 
                 && (this.IDItemListaDePreco == i.IDItemListaDePreco) 
                 && (this.IDProduto == i.IDProduto) 
                 && (this.Produto == i.Produto) 
                 && (this.Situacao == i.Situacao) 
                 && (this.Tipo == i.Tipo) 
                 && (this.Identificacao == i.Identificacao) 
                 && (this.CondicaoCampanha == i.CondicaoCampanha) 
                 && (this.IDFilialPrevisaoFaturamento == i.IDFilialPrevisaoFaturamento)
                 && (this.FilialPrevisaoFaturamento == i.FilialPrevisaoFaturamento) 
                 && (this.DataPagamento == i.DataPagamento) 
                 && (this.DataSegundoPagamento == i.DataSegundoPagamento) 
                 && (this.ValorUnitarioTabela == i.ValorUnitarioTabela) 
                 && (this.PercentualDescontoComercial == i.PercentualDescontoComercial) 
                 && (this.ValorDescontoComercial == i.ValorDescontoComercial) 
                 && (this.ValorUnitarioPraticado == i.ValorUnitarioPraticado) 
                 && (this.Quantidade == i.Quantidade) 
                 && (this.ValorTotalAdquirido == i.ValorTotalAdquirido) 
                 && (this.ValorUnitarioCalculado == i.ValorUnitarioCalculado) 
                 && (this.ValorTotalCalculado == i.ValorTotalCalculado) 
                 && (this.PercentualAntecipacao == i.PercentualAntecipacao) 
                 && (this.ValorAntecipacao == i.ValorAntecipacao) 
                 && (this.PercentualCorrecao == i.PercentualCorrecao) 
                 && (this.ValorCorrecao == i.ValorCorrecao) 
                 && (this.PercentualPontualidade == i.PercentualPontualidade) 
                 && (this.ValorPontualidade == i.ValorPontualidade) 
                 && (this.PercentualBonus == i.PercentualBonus) 
                 && (this.DataBonus == i.DataBonus) 
                 && (this.ValorBonus == i.ValorBonus) 
                 && (this.PercentualPacote == i.PercentualPacote) 
                 && (this.ValorPacote == i.ValorPacote) 
                 && (this.ValorUnitarioLiquido == i.ValorUnitarioLiquido) 
                 && (this.ValorTotalLiquido == i.ValorTotalLiquido) 
                 && (this.DataCadastro == i.DataCadastro) 
                 && (this.DataUltimaAlteracao == i.DataUltimaAlteracao)
                 && (this.ValorPendente == i.ValorPendente)
                 && (this.QtdPendente == i.QtdPendente);               
        }

        /// <summary>
        /// Folds the same 42 properties as Equals, in the same order, so equal items hash equally.
        /// Because each of them is settable, changing one after the item is stored in a hash set or
        /// used as a dictionary key leaves it filed under its old hash.
        /// </summary>
        public override int GetHashCode()
        {
            // Starting from 0 makes the first step 0 * 397 ^ h, which is just the hash of
            // IDItemPlanoDeInsumoParceiro.
            int hash = 0;
            unchecked // Overflow is fine, just wrap
            {
                hash = hash * 397 ^ IDItemPlanoDeInsumoParceiro.GetHashCode();
                // Each step is (hash * 397) ^ h, since * binds tighter than ^, so the result
                // depends on property order. For example, with IDItemPlanoDeInsumoParceiro 5 and
                // IDPlanoDeInsumoParceiro 2, hash is 5 after the first step, then 5 * 397 = 1985
                // and 1985 ^ 2 = 1987.
                hash = hash * 397 ^ IDPlanoDeInsumoParceiro.GetHashCode();
                hash = hash * 397 ^ IDPacotePlanoDeInsumo.GetHashCode();
                // Null strings contribute 0 through ?. and ??, as a null reference cannot be asked
                // for its hash.
                hash = hash * 397 ^ (this.PacotePlanoDeInsumo?.GetHashCode() ?? 0);
                hash = hash * 397 ^ IDListaDePreco.GetHashCode();
                hash = hash * 397 ^ (ListaDePreco?.GetHashCode() ?? 0);
                hash = hash * 397 ^ IDItemListaDePreco.GetHashCode();
                hash = hash * 397 ^ IDProduto.GetHashCode();
                hash = hash * 397 ^ (Produto?.GetHashCode() ?? 0);
                hash = hash * 397 ^ (Situacao?.GetHashCode() ?? 0);
                hash = hash * 397 ^ (Tipo?.GetHashCode() ?? 0);
                hash = hash * 397 ^ (Identificacao?.GetHashCode() ?? 0);
                // A bool hashes to 1 for true and 0 for false.
                hash = hash * 397 ^ CondicaoCampanha.GetHashCode();
                hash = hash * 397 ^ IDFilialPrevisaoFaturamento.GetHashCode();
                hash = hash * 397 ^ (FilialPrevisaoFaturamento?.GetHashCode() ?? 0);
                // Nullable values need no null check: Nullable<T>.GetHashCode returns 0 when no
                // value is present, matching how Equals treats two nulls as equal.
                hash = hash * 397 ^ (DataPagamento.GetHashCode());
                hash = hash * 397 ^ (DataSegundoPagamento.GetHashCode());
                hash = hash * 397 ^ (ValorUnitarioTabela.GetHashCode());
                hash = hash * 397 ^ (PercentualDescontoComercial.GetHashCode());
                hash = hash * 397 ^ (ValorDescontoComercial.GetHashCode());
                hash = hash * 397 ^ (ValorUnitarioPraticado.GetHashCode());
                hash = hash * 397 ^ (Quantidade.GetHashCode());
                hash = hash * 397 ^ (ValorTotalAdquirido.GetHashCode());
                hash = hash * 397 ^ (ValorUnitarioCalculado.GetHashCode());
                hash = hash * 397 ^ (ValorTotalCalculado.GetHashCode());
                hash = hash * 397 ^ (PercentualAntecipacao.GetHashCode());
                hash = hash * 397 ^ (ValorAntecipacao.GetHashCode());
                hash = hash * 397 ^ (PercentualCorrecao.GetHashCode());
                hash = hash * 397 ^ (ValorCorrecao.GetHashCode());
                hash = hash * 397 ^ (PercentualPontualidade.GetHashCode());
                hash = hash * 397 ^ (ValorPontualidade.GetHashCode());
                hash = hash * 397 ^ (PercentualBonus.GetHashCode());
                hash = hash * 397 ^ (DataBonus.GetHashCode());
                hash = hash * 397 ^ (ValorBonus.GetHashCode());
                hash = hash * 397 ^ (PercentualPacote.GetHashCode());
                hash = hash * 397 ^ (ValorPacote.GetHashCode());
                hash = hash * 397 ^ (ValorUnitarioLiquido.GetHashCode());
                hash = hash * 397 ^ (ValorTotalLiquido.GetHashCode());
                // DateTime hashes from its ticks, in line with == ignoring Kind in Equals.
                hash = hash * 397 ^ (DataCadastro.GetHashCode());
                hash = hash * 397 ^ (DataUltimaAlteracao.GetHashCode());
                hash = hash * 397 ^ (ValorPendente.GetHashCode());
                // Last of the 42 folded properties; DataDeEntrega, DataRecebimento and the three
                // flags are left out, matching both Equals overloads.
                hash = hash * 397 ^ (QtdPendente.GetHashCode());
            }
            return hash;
        }
    }
}
