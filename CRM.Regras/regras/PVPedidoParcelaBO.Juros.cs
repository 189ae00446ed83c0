using CRM.DAO.dao;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Interest on an order's instalments, from the payment condition's rate (TaxaDeJuros,
    /// percent a month) and grace days.
    /// </summary>
    public partial class PVPedidoParcelaBO
    {
        /// <summary>
        /// Deletes the instalment; with ExcluirDependencias its bank data, cheques and used
        /// machinery go first.
        /// </summary>
        public void Excluir(long IDPVPedidoParcela, bool ExcluirDependencias)
        {
            if (ExcluirDependencias)
            {
                var DadoBancarioDAO = new PVPedidoDadoBancarioDAO(TransactionDB, Controller);
                foreach (var Dado in DadoBancarioDAO.GetListByParcela(IDPVPedidoParcela))
                    DadoBancarioDAO.Excluir(Dado.IDPVPedidoDadoBancario);
                var DadoChequeDAO = new PVPedidoDadoChequeDAO(TransactionDB, Controller);
                foreach (var Dado in DadoChequeDAO.GetListByParcela(IDPVPedidoParcela))
                    DadoChequeDAO.Excluir(Dado.IDPVPedidoDadoCheque);
                var MaquinarioDAO = new PVPedidoMaquinarioUsadoDAO(TransactionDB, Controller);
                foreach (var Maquinario in MaquinarioDAO.GetListByParcela(IDPVPedidoParcela))
                    MaquinarioDAO.Excluir(Maquinario.IDPVPedidoMaquinarioUsado);
            }
            PVPedidoParcelaDAO.Excluir(IDPVPedidoParcela);
        }

        /// <summary>
        /// A condition with interest paid in a single instalment: that instalment takes the
        /// condition's rate and falls due no earlier than the base date plus the grace days.
        /// Lists of more (or no) instalments are returned as they are.
        /// </summary>
        public List<PVPedidoParcela> AjustaVencimentoJurosParaApenasUmaParcela(ContainerBuscaParcelaParam Param, List<PVPedidoParcela> Parcelas)
        {
            var Condicao = Param?.PVCondicaoPagamentoEntidade;
            if (Parcelas == null || Parcelas.Count != 1 || Condicao == null || Condicao.TaxaDeJuros.GetValueOrDefault() <= 0m)
                return Parcelas;

            var Parcela = Parcelas[0];
            Parcela.TaxaDeJuros = Condicao.TaxaDeJuros;
            DateTime DataBase = Param.DataBase == default ? DateTime.Today : Param.DataBase.Date;
            DateTime VencimentoMinimo = DataBase.AddDays(Condicao.NumeroDiasCarencia);
            if (Parcela.Vencimento.Date < VencimentoMinimo)
                Parcela.Vencimento = VencimentoMinimo;
            return Parcelas;
        }

        /// <summary>
        /// Adds interest to each instalment for the months (days / 30) between the order's base
        /// date (its condition base date, else its movement date) plus the grace days and the
        /// due date: compound ((1 + rate)^months) for instalment composition and compound
        /// modes, simple (1 + rate x months) for the table mode. The instalment's own rate wins
        /// over the condition's; without a rate the value is kept. Values are rounded to cents.
        /// </summary>
        public Task<List<PVPedidoParcela>> CalculaJuros(PVPedido PVPedido, List<PVPedidoParcela> Parcelas)
        {
            var Condicao = PVPedido?.PVCondicaoPagamentoEntidade;
            if (Parcelas == null || Condicao == null)
                return Task.FromResult(Parcelas);

            DateTime DataBase = (PVPedido.DataBaseCondicao ?? (PVPedido.DataMovimento == default ? DateTime.Today : PVPedido.DataMovimento)).Date
                                .AddDays(Condicao.NumeroDiasCarencia);
            foreach (var Parcela in Parcelas)
            {
                decimal Taxa = (Parcela.TaxaDeJuros ?? Condicao.TaxaDeJuros ?? 0m) / 100m;
                int Dias = (Parcela.Vencimento.Date - DataBase).Days;
                if (Taxa <= 0m || Dias <= 0)
                    continue;
                decimal Meses = Dias / 30m;
                decimal Fator = Condicao.ModalidadeDoCalculoDeJuros == ModalidadeDeCalculoDeJuros.Tabela
                    ? 1m + Taxa * Meses
                    : (decimal)Math.Pow((double)(1m + Taxa), (double)Meses);
                Parcela.TaxaDeJuros = Taxa * 100m;
                Parcela.Valor = Math.Round(Parcela.Valor * Fator, 2, MidpointRounding.AwayFromZero);
            }
            return Task.FromResult(Parcelas);
        }
    }
}
