using System;
using System.Collections.Generic;
using SQLite;
using CRM_Mobile.Domain;

namespace com.pelnedex.crm.domain.planoinsumos
{
    /// <summary>
    /// Class PlanoDeInsumoParceiro.
    /// </summary>
    public class PlanoDeInsumoParceiro
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PlanoDeInsumoParceiro()
        {
        }
        /// <summary>
        /// Get or Set ListItemPlanoDeInsumoParceiro.
        /// </summary>
        public List<ItemPlanoDeInsumoParceiro> ListItemPlanoDeInsumoParceiro;
        /// <summary>
        /// Get or Set ListSolicitacaoFaturamento.
        /// </summary>
        public List<SolicitacaoFaturamento> ListSolicitacaoFaturamento;
        /// <summary>
        /// Get or Set IDPlanoDeInsumoParceiro
        /// </summary>
        [Column("IDPLANODEINSUMOPARCEIRO")]
        public long IDPlanoDeInsumoParceiro { get; set; } = -1;
        /// <summary>
        /// Get or Set IDEmpresa
        /// </summary>
        [Column("IDEMPRESA")]
        public long IDEmpresa { get; set; }
        /// <summary>
        /// Get or Set IDAtendimento
        /// </summary>
        [Column("IDATENDIMENTO")]
        public long IDAtendimento { get; set; }
        /// <summary>
        /// Get or Set IDParceiro
        /// </summary>
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        /// <summary>
        /// Get or Set Parceiro
        /// </summary>
        [Column("PARCEIRO")]
        public string Parceiro { get; set; }
        /// <summary>
        /// Get or Set IDCultura
        /// </summary>
        [Column("IDCULTURA")]
        public long IDCultura { get; set; }
        /// <summary>
        /// Get or Set Cultura
        /// </summary>
        [Column("CULTURA")]
        public string Cultura { get; set; }
        /// <summary>
        /// Get or Set IDSafra
        /// </summary>
        [Column("IDSAFRA")]
        public long IDSafra { get; set; }
        /// <summary>
        /// Get or Set Safra
        /// </summary>
        [Column("SAFRA")]
        public string Safra { get; set; }
        /// <summary>
        /// Get or Set IDPacotePlanoDeInsumo
        /// </summary>
        [Column("IDPACOTEPLANODEINSUMO")]
        public long IDPacotePlanoDeInsumo { get; set; }
        /// <summary>
        /// Get or Set PacotePlanoDeInsumo
        /// </summary>
        [Column("PACOTEPLANODEINSUMO")]
        public string PacotePlanoDeInsumo { get; set; }
        /// <summary>
        /// Get or Set IDListaDePreco
        /// </summary>
        [Column("IDLISTADEPRECO")]
        public long IDListaDePreco { get; set; }
        /// <summary>
        /// Get or Set ListaDePreco
        /// </summary>
        [Column("LISTADEPRECO")]
        public string ListaDePreco { get; set; }
        /// <summary>
        /// Get or Set PercentualAntecipacao
        /// </summary>
        [Column("PERCENTUALANTECIPACAO")]
        public decimal? PercentualAntecipacao { get; set; }
        /// <summary>
        /// Get or Set PercentualCorrecao
        /// </summary>
        [Column("PERCENTUALCORRECAO")]
        public decimal? PercentualCorrecao { get; set; }
        /// <summary>
        /// Get or Set IDLocal
        /// </summary>
        [Column("IDLOCAL")]
        public long IDLocal { get; set; }
        /// <summary>
        /// Get or Set Local
        /// </summary>
        [Column("LOCAL")]
        public string Local { get; set; }
        /// <summary>
        /// Get or Set Troca
        /// </summary>
        [Column("TROCA")]
        public bool Troca { get; set; }
        /// <summary>
        /// Get or Set Pacote
        /// </summary>
        [Column("PACOTE")]
        public bool Pacote { get; set; }
        /// <summary>
        /// Get or Set CondicaoCampanha
        /// </summary>
        [Column("CONDICAOCAMPANHA")]
        public bool CondicaoCampanha { get; set; }
        /// <summary>
        /// Get or Set IDUsuario
        /// </summary>
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
        /// <summary>
        /// Get or Set ValorTotalBruto
        /// </summary>
        [Column("VALORTOTALBRUTO")]
        public decimal ValorTotalBruto { get; set; }
        /// <summary>
        /// Get or Set ValorTotalLiquido
        /// </summary>
        [Column("VALORTOTALLIQUIDO")]
        public decimal ValorTotalLiquido { get; set; }
        /// <summary>
        /// Get or Set ValorTotalPago
        /// </summary>
        [Column("VALORTOTALPAGO")]
        public decimal? ValorTotalPago { get; set; }
        /// <summary>
        /// Get or Set ValorTotalSaldo
        /// </summary>
        [Column("VALORTOTALSALDO")]
        public decimal? ValorTotalSaldo { get; set; }
        /// <summary>
        /// Get or Set ValorTotalDesconto
        /// </summary>
        [Column("VALORTOTALDESCONTO")]
        public decimal? ValorTotalDesconto { get; set; }
        /// <summary>
        /// Get or Set IDProdutoTroca
        /// </summary>
        [Column("IDPRODUTOTROCA")]
        public long? IDProdutoTroca { get; set; }
        /// <summary>
        /// Get or Set DataEntregaTroca
        /// </summary>
        [Column("DATAENTREGATROCA")]
        public DateTime? DataEntregaTroca { get; set; }
        /// <summary>
        /// Get or Set UnitarioBrutoTroca
        /// </summary>
        [Column("UNITARIOBRUTOTROCA")]
        public decimal? UnitarioBrutoTroca { get; set; }
        /// <summary>
        /// Get or Set PercentualFunruralTroca
        /// </summary>
        [Column("PERCENTUALFUNRURALTROCA")]
        public decimal? PercentualFunruralTroca { get; set; }
        /// <summary>
        /// Get or Set UnitarioLiquidoTroca
        /// </summary>
        [Column("UNITARIOLIQUIDOTROCA")]
        public decimal? UnitarioLiquidoTroca { get; set; }
        /// <summary>
        /// Get or Set CorrigidoTroca
        /// </summary>
        [Column("CORRIGIDOTROCA")]
        public decimal? CorrigidoTroca { get; set; }
        /// <summary>
        /// Get or Set QuantidadeSCTroca
        /// </summary>
        [Column("QUANTIDADESCTROCA")]
        public decimal? QuantidadeSCTroca { get; set; }
        /// <summary>
        /// Get or Set QuantidadeKGTroca
        /// </summary>
        [Column("QUANTIDADEKGTROCA")]
        public decimal? QuantidadeKGTroca { get; set; }
        /// <summary>
        /// Get or Set IDFilialPrevFaturamento
        /// </summary>
        [Column("IDFILIALPREVFATURAMENTO")]
        public long? IDFilialPrevFaturamento { get; set; }
        /// <summary>
        /// Get or Set FilialPrevFaturamento
        /// </summary>
        [Column("FILIALPREVFATURAMENTO")]
        public string FilialPrevFaturamento { get; set; }
        /// <summary>
        /// Get or Set Identificacao
        /// </summary>
        [Column("IDENTIFICACAO")]
        public string Identificacao { get; set; }
        /// <summary>
        /// Get or Set Sequencia
        /// </summary>
        [Column("SEQUENCIA")]
        public decimal? Sequencia { get; set; }
        /// <summary>
        /// Get or Set DataBase
        /// </summary>
        [Column("DATABASE")]
        public DateTime DataBase { get; set; }
        /// <summary>
        /// Get or Set DataPagamento
        /// </summary>
        [Column("DATAPAGAMENTO")]
        public DateTime? DataPagamento { get; set; }
        /// <summary>
        /// Get or Set DataSegundoPagamento
        /// </summary>
        [Column("DATASEGUNDOPAGAMENTO")]
        public DateTime? DataSegundoPagamento { get; set; }
        /// <summary>
        /// Get or Set DataHoraCadastro
        /// </summary>
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; } = Contexto.Instance.DataHoraAtual;
        /// <summary>
        /// Get or Set DataHoraUltimaAlteracao
        /// </summary>
        [Column("DATAHORAULTIMAALTERACAO")]
        public DateTime DataHoraUltimaAlteracao { get; set; } = Contexto.Instance.DataHoraAtual;
        /// <summary>
        /// Get or Set Observacao
        /// </summary>
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        /// <summary>
        /// Get or Set Situacao
        /// </summary>
        [Column("SITUACAO")]
        public string Situacao { get; set; } = "EM ABERTO";
        /// <summary>
        /// Get or Set DataHoraExportacao
        /// </summary>
        [Column("DATAHORAEXPORTACAO")]
        public DateTime? DataHoraExportacao { get; set; }
        /// <summary>
        /// Get or Set MensagemExportacao
        /// </summary>
        [Column("MENSAGEMEXPORTACAO")]
        public string MensagemExportacao { get; set; }
        /// <summary>
        /// Get Finalizado
        /// </summary>
        public bool Finalizado { get { return !"EM ABERTO".Equals(this.Situacao) && !"PENDENTE".Equals(this.Situacao);  } }
        /// <summary>
        /// Get or Set Sincronizado
        /// </summary>
        [Column("SINCRONIZADO")]
        public bool Sincronizado { get; set; }
        /// <summary>
        /// Get or Set MotivoCancelamento
        /// </summary>
        [Column("MOTIVOCANCELAMENTO")]
        public string MotivoCancelamento { get; set; }

        /// <summary>
        /// Get or Set novo.
        /// </summary>
        public bool novo { get; set; }
        /// <summary>
        /// Get or Set excluido
        /// </summary>
        public bool excluido { get; set; }
        /// <summary>
        /// Get or Set alterado
        /// </summary>
        public bool alterado { get; set; }

        /// <summary>
        /// Equals method
        /// </summary>
        public override bool Equals(object obj)
        {
            // A null argument is never equal to an existing instance, so the comparison stops here
            // before any field is read.
            if (obj == null)
                return false;
            // The as cast yields null for any other type, including unrelated records that share
            // column names, so only another PlanoDeInsumoParceiro can compare equal.
            PlanoDeInsumoParceiro p = obj as PlanoDeInsumoParceiro;
            // The cast to object forces a reference check, so any equality operator later defined
            // on this class cannot recurse back into Equals.
            if ((System.Object)p == null)
                return false;
            // Compares only stored values; the item and billing lists, the descriptive names, the
            // exchange fields, the export fields and the novo, excluido and alterado flags are
            // left out, so two plans that differ only there still count as equal.
            return
                IDPlanoDeInsumoParceiro == p.IDPlanoDeInsumoParceiro &&
                IDEmpresa == p.IDEmpresa &&
                IDAtendimento == p.IDAtendimento &&
                IDParceiro == p.IDParceiro &&
                IDCultura == p.IDCultura &&
                IDSafra == p.IDSafra &&
                IDPacotePlanoDeInsumo == p.IDPacotePlanoDeInsumo &&
                PercentualAntecipacao == p.PercentualAntecipacao &&
                PercentualCorrecao == p.PercentualCorrecao &&
                IDLocal == p.IDLocal &&
                Pacote == p.Pacote &&
                CondicaoCampanha == p.CondicaoCampanha &&
                IDUsuario == p.IDUsuario &&
                ValorTotalBruto == p.ValorTotalBruto &&
                ValorTotalLiquido == p.ValorTotalLiquido &&
                ValorTotalPago == p.ValorTotalPago &&
                ValorTotalSaldo == p.ValorTotalSaldo &&
                ValorTotalDesconto == p.ValorTotalDesconto &&
                IDFilialPrevFaturamento == p.IDFilialPrevFaturamento &&
                Identificacao == p.Identificacao &&
                Sequencia == p.Sequencia &&
                DataBase == p.DataBase &&
                DataPagamento == p.DataPagamento &&
                DataSegundoPagamento == p.DataSegundoPagamento &&
                DataHoraCadastro == p.DataHoraCadastro &&
                DataHoraUltimaAlteracao == p.DataHoraUltimaAlteracao &&
                Observacao == p.Observacao &&
                Situacao == p.Situacao
                ;
        }

        /// <summary>
        /// Equals method for PlanoDeInsumoParceiro
        /// </summary>
        public bool Equals(PlanoDeInsumoParceiro p)
        {
            // The object cast keeps the null test a plain reference check, in the same way as the
            // overload that takes an object.
            if ((Object)p == null)
                return false;
            // Unlike the object overload, this one counts a null total as zero and a null
            // Observacao as an empty string, so a plan with ValorTotalPago null equals one with 0
            // here but not through Equals(object); callers can get different answers depending on
            // the static type they pass.
            return
                   IDPlanoDeInsumoParceiro == p.IDPlanoDeInsumoParceiro
                && IDEmpresa == p.IDEmpresa
                && IDAtendimento == p.IDAtendimento
                && IDParceiro == p.IDParceiro
                && IDCultura == p.IDCultura
                && IDSafra == p.IDSafra
                && IDPacotePlanoDeInsumo == p.IDPacotePlanoDeInsumo
                && PercentualAntecipacao == p.PercentualAntecipacao
                && PercentualCorrecao == p.PercentualCorrecao
                && IDLocal == p.IDLocal
                && Pacote == p.Pacote
                && CondicaoCampanha == p.CondicaoCampanha
                && IDUsuario == p.IDUsuario
                && ValorTotalBruto == p.ValorTotalBruto
                && ValorTotalLiquido == p.ValorTotalLiquido
                && (ValorTotalPago ?? decimal.Zero) == (p.ValorTotalPago ?? decimal.Zero)
                && (ValorTotalSaldo ?? decimal.Zero) == (p.ValorTotalSaldo ?? decimal.Zero)
                && (ValorTotalDesconto ?? decimal.Zero) == (p.ValorTotalDesconto ?? decimal.Zero)
                && IDFilialPrevFaturamento == p.IDFilialPrevFaturamento
                && Identificacao == p.Identificacao
                && Sequencia == p.Sequencia
                && DataBase == p.DataBase
                && DataPagamento == p.DataPagamento
                && DataSegundoPagamento == p.DataSegundoPagamento
                && DataHoraCadastro == p.DataHoraCadastro
                && DataHoraUltimaAlteracao == p.DataHoraUltimaAlteracao
                && (Observacao ?? String.Empty) == (p.Observacao ?? String.Empty)
                && Situacao == p.Situacao
                ;
        }

        /// <summary>
        /// Get Hash
        /// </summary>
        public override int GetHashCode()
        {
            // Multiplying by 397 overflows int for most inputs; unchecked lets it wrap instead of
            // throwing when the project is built with overflow checking on.
            unchecked
            {
                // Each step multiplies the running hash by 397 and XORs in the next field, so the
                // order of fields changes the result; keep it in step with the fields compared in
                // Equals.
                int hash = 0;
                /*1*/
                hash = (hash * 397) ^ IDPlanoDeInsumoParceiro.GetHashCode();
                /*2*/
                hash = (hash * 397) ^ IDEmpresa.GetHashCode();
                /*3*/
                hash = (hash * 397) ^ IDAtendimento.GetHashCode();
                /*4*/
                hash = (hash * 397) ^ IDParceiro.GetHashCode();
                /*5*/
                hash = (hash * 397) ^ IDCultura.GetHashCode();
                /*6*/
                hash = (hash * 397) ^ IDSafra.GetHashCode();
                /*7*/
                hash = (hash * 397) ^ IDPacotePlanoDeInsumo.GetHashCode();
                /*8*/
                hash = (hash * 397) ^ PercentualAntecipacao.GetHashCode();
                /*9*/
                hash = (hash * 397) ^ PercentualCorrecao.GetHashCode();
                /*10*/
                hash = (hash * 397) ^ IDLocal.GetHashCode();
                /*11*/
                hash = (hash * 397) ^ Pacote.GetHashCode();
                /*12*/
                hash = (hash * 397) ^ CondicaoCampanha.GetHashCode();
                /*13*/
                hash = (hash * 397) ^ IDUsuario.GetHashCode();
                /*14*/
                hash = (hash * 397) ^ ValorTotalBruto.GetHashCode();
                /*15*/
                hash = (hash * 397) ^ ValorTotalLiquido.GetHashCode();
                /*16*/
                hash = (hash * 397) ^ ValorTotalPago.GetHashCode();
                /*17*/
                hash = (hash * 397) ^ ValorTotalSaldo.GetHashCode();
                /*18*/
                hash = (hash * 397) ^ ValorTotalDesconto.GetHashCode();
                /*19*/
                hash = (hash * 397) ^ IDFilialPrevFaturamento.GetHashCode();
                /*20*/
                hash = (hash * 397) ^ (Identificacao?.GetHashCode() ?? 0);
                /*21*/
                hash = (hash * 397) ^ Sequencia.GetHashCode();
                /*22*/
                hash = (hash * 397) ^ DataBase.GetHashCode();
                /*23*/
                hash = (hash * 397) ^ DataPagamento.GetHashCode();
                /*24*/
                hash = (hash * 397) ^ DataSegundoPagamento.GetHashCode();
                /*25*/
                hash = (hash * 397) ^ DataHoraCadastro.GetHashCode();
                /*26*/
                hash = (hash * 397) ^ DataHoraUltimaAlteracao.GetHashCode();
                /*27*/
                hash = (hash * 397) ^ (Observacao ?? String.Empty).GetHashCode();
                /*28*/
                hash = (hash * 397) ^ (Situacao?.GetHashCode() ?? 0);
                // The nullable totals feed in their own hash, where null gives 0 and 0m gives the
                // hash of zero, so two plans that Equals(PlanoDeInsumoParceiro) calls equal, one
                // with null and one with 0, can still hash differently and be kept apart in a
                // dictionary or set.
                return hash;
            }
        }
    }
    /// <summary>
    /// Class SolicitacaoFaturamento.
    /// </summary>
    public class SolicitacaoFaturamento
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SolicitacaoFaturamento()
        {
        }

        /// <summary>
        /// Get or Set ListItemSolicitacaoFaturamento
        /// </summary>
        public List<ItemSolicitacaoFaturamento> ListItemSolicitacaoFaturamento;    
        /// <summary>
        /// Get or Set IDSolicitacaoFaturamento
        /// </summary>
        [Column("IDSOLICITACAOFATURAMENTO")]
        public long IDSolicitacaoFaturamento { get; set; } = -1;
        /// <summary>
        /// Get or Set IDPlanoDeInsumoParceiro
        /// </summary>
        [Column("IDPLANODEINSUMOPARCEIRO")]
        public long IDPlanoDeInsumoParceiro { get; set; }
        /// <summary>
        /// Get or Set IDFilialSolicitacao
        /// </summary>
        [Column("IDFILIALSOLICITACAO")]
        public long IDFilialSolicitacao { get; set; }
        /// <summary>
        /// Get or Set FilialSolicitacao
        /// </summary>
        [Column("FILIALSOLICITACAO")]
        public string FilialSolicitacao { get; set; }
        /// <summary>
        /// Get or Set QuantidadeProdutos
        /// </summary>
        [Column("QUANTIDADEPRODUTOS")]
        public int QuantidadeProdutos { get; set; }
        /// <summary>
        /// Get or Set QuantidadeItens
        /// </summary>
        [Column("QUANTIDADEITENS")]
        public int QuantidadeItens { get; set; }
        /// <summary>
        /// Get or Set Valor
        /// </summary>
        [Column("VALOR")]
        public decimal Valor { get; set; }
        /// <summary>
        /// Get or Set DataHoraCadastro
        /// </summary>
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; } = Contexto.Instance.DataHoraAtual;
        /// <summary>
        /// Get or Set DataHoraExportacao
        /// </summary>
        [Column("DATAHORAEXPORTACAO")]
        public DateTime? DataHoraExportacao { get; set; }
        /// <summary>
        /// Get or Set Observacao
        /// </summary>
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        /// <summary>
        /// Get or Set novo
        /// </summary>
        public bool novo { get; set; }
        /// <summary>
        /// Get or Set excluido
        /// </summary>
        public bool excluido { get; set; }
        /// <summary>
        /// Get or Set alterado
        /// </summary>
        public bool alterado { get; set; }

        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // A null argument is never equal to an existing request, so the check returns before
            // any field is read.
            if (obj == null)
                return false;
            // The as cast gives null for other types, so only another SolicitacaoFaturamento can
            // match.
            SolicitacaoFaturamento p = obj as SolicitacaoFaturamento;
            // Casting to object keeps this a reference test that cannot call back into Equals.
            if ((System.Object)p == null)
                return false;
            // QuantidadeProdutos, QuantidadeItens, Valor, FilialSolicitacao, the item list and the
            // change flags are not compared, so requests that differ only in amounts or counts
            // still compare equal.
            return
                IDSolicitacaoFaturamento == p.IDSolicitacaoFaturamento &&
                IDPlanoDeInsumoParceiro == p.IDPlanoDeInsumoParceiro &&
                IDFilialSolicitacao == p.IDFilialSolicitacao &&
                DataHoraCadastro == p.DataHoraCadastro &&
                DataHoraExportacao == p.DataHoraExportacao &&
                Observacao == p.Observacao
                ;
        }

        /// <summary>
        /// Equals
        /// </summary>
        public bool Equals(SolicitacaoFaturamento s)
        {
            // Reference null check, done the same way as the object overload.
            if ((Object)s == null)
                return false;
            // Compares the same six fields as Equals(object) with no null coalescing, so both
            // overloads agree for this class.
            return
                   IDSolicitacaoFaturamento == s.IDSolicitacaoFaturamento
                && IDPlanoDeInsumoParceiro == s.IDPlanoDeInsumoParceiro
                && IDFilialSolicitacao == s.IDFilialSolicitacao
                && DataHoraCadastro == s.DataHoraCadastro
                && DataHoraExportacao == s.DataHoraExportacao
                && Observacao == s.Observacao
                ;
        }

        /// <summary>
        /// Hash
        /// </summary>
        public override int GetHashCode()
        {
            // The multiply by 397 wraps on overflow instead of throwing under checked builds.
            unchecked
            {
                // Hashes the same six fields that Equals compares, in a fixed order, so equal
                // requests always hash alike; keep the two lists matched when fields are added or
                // removed.
                int hash = 0;
                /*1*/
                hash = (hash * 397) ^ IDSolicitacaoFaturamento.GetHashCode();
                /*2*/
                hash = (hash * 397) ^ IDPlanoDeInsumoParceiro.GetHashCode();
                /*3*/
                hash = (hash * 397) ^ IDFilialSolicitacao.GetHashCode();
                /*4*/
                hash = (hash * 397) ^ DataHoraCadastro.GetHashCode();
                /*5*/
                hash = (hash * 397) ^ DataHoraExportacao.GetHashCode();
                /*6*/
                hash = (hash * 397) ^ (Observacao?.GetHashCode() ?? 0);
                // A null Observacao contributes 0, which matches the plain string comparison in
                // Equals, where two nulls count as equal.
                return hash;
            }
        }
    }

    /// <summary>
    /// Class ResumoSolicitacaoFaturamento.
    /// </summary>
    public class ResumoSolicitacaoFaturamento
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ResumoSolicitacaoFaturamento()
        {
        }

        /// <summary>
        /// Get or Set IDPlanoDeInsumoParceiro
        /// </summary>
        [Column("IDPLANODEINSUMOPARCEIRO")]
        public long IDPlanoDeInsumoParceiro { get; set; }
        /// <summary>
        /// Get or Set ValorPlano
        /// </summary>
        [Column("VALORTOTALPLANO")]
        public decimal ValorPlano { get; set; }
        /// <summary>
        /// Get or Set QuantidadePlano
        /// </summary>
        [Column("QUANTIDADETOTALPLANO")]
        public decimal QuantidadePlano { get; set; }
        /// <summary>
        /// Get or Set ValorEmPedido
        /// </summary>
        [Column("VALORATENDIDO")]
        public decimal ValorEmPedido { get; set; }
        /// <summary>
        /// Get or Set QuantidadeEmPedido
        /// </summary>
        [Column("QUANTIDADEATENDIDA")]
        public decimal QuantidadeEmPedido { get; set; }
        /// <summary>
        /// Get or Set ValorPendente
        /// </summary>
        [Column("VALORPENDENTE")]
        public decimal ValorPendente { get; set; }
        /// <summary>
        /// Get or Set QuantidadePendente
        /// </summary>
        [Column("QUANTIDADEPENDENTE")]
        public decimal QuantidadePendente { get; set; }
    }
}
