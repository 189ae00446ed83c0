using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over PVPedidoParcela: the reads and writes the screens make, through PVPedidoParcelaDAO.
    /// </summary>
    public partial class PVPedidoParcelaBO
    {
        private readonly PVPedidoParcelaDAO PVPedidoParcelaDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PVPedidoParcelaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            PVPedidoParcelaDAO = new PVPedidoParcelaDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The order's instalments; with CarregaDependencias each also gets its collection
        /// document type, bank data, cheques and used machinery.
        /// </summary>
        public async Task<List<PVPedidoParcela>> GetListByPedidoAsync(long IDPVPedido, bool CarregaDependencias = false)
        {
            var Lista = await PVPedidoParcelaDAO.GetListByPedidoAsync(IDPVPedido);
            if (!CarregaDependencias || Lista == null)
                return Lista;
            var PVTipoDocumentoCobrancaDAO = new PVTipoDocumentoCobrancaDAO(TransactionDB, Controller);
            foreach (var Parcela in Lista)
            {
                if (Parcela.IDPVTipoDocumentoCobranca.HasValue)
                    Parcela.PVTipoDocumentoCobrancaEntidade = await PVTipoDocumentoCobrancaDAO.GetAsync(Parcela.IDPVTipoDocumentoCobranca.Value);
                Parcela.DadosBancarios = await new PVPedidoDadoBancarioBO(TransactionDB, Controller).GetListByParcelaAsync(Parcela.IDPVPedidoParcela, true);
                Parcela.DadosCheques = await new PVPedidoDadoChequeBO(TransactionDB, Controller).GetListByParcelaAsync(Parcela.IDPVPedidoParcela, true);
                Parcela.MaquinariosUsado = await new PVPedidoMaquinarioUsadoBO(TransactionDB, Controller).GetListByParcelaAsync(Parcela.IDPVPedidoParcela, true);
            }
            return Lista;
        }

        /// <summary>
        /// Saves the instalment; a new one (no ID yet) gets the next ID of PVPEDIDOPARCELA first.
        /// </summary>
        public void Salvar(PVPedidoParcela PVPedidoParcela)
        {
            if (PVPedidoParcela.IDPVPedidoParcela <= 0)
                PVPedidoParcela.IDPVPedidoParcela = (Controller ?? DralaTraController.Instance).GetNextID("PVPEDIDOPARCELA", TransactionDB: TransactionDB);
            PVPedidoParcelaDAO.Salvar(PVPedidoParcela);
        }

        public void Excluir(long IDPVPedidoParcela)
        {
            PVPedidoParcelaDAO.Excluir(IDPVPedidoParcela);
        }

        /// <summary>
        /// In an exchange deal, the quantity of the agricultural product that pays the instalment:
        /// its value divided by the product's value (10000 / 50 gives 200). With no positive
        /// product value there is nothing to divide by, and the quantity is 0.
        /// </summary>
        public decimal GetCalculoValorProdutoAgricolaTroca(PVPedidoParcela PVPedidoParcela, decimal? ValorProdutoAgricolaTroca)
        {
            if (PVPedidoParcela == null || ValorProdutoAgricolaTroca.GetValueOrDefault() <= 0)
                return 0m;
            return PVPedidoParcela.Valor / ValorProdutoAgricolaTroca.Value;
        }

        /// <summary>
        /// Deletes the saved instalments of the list; with ExcluirDependencias, also their bank
        /// data, cheques and used machinery.
        /// </summary>
        public void Excluir(List<PVPedidoParcela> Parcelas, bool ExcluirDependencias = false)
        {
            foreach (var Parcela in Parcelas ?? new List<PVPedidoParcela>())
            {
                if (Parcela.IDPVPedidoParcela <= 0)
                    continue;
                if (ExcluirDependencias)
                {
                    Parcela.DadosBancarios?.ForEach(x => new PVPedidoDadoBancarioBO(TransactionDB, Controller).Excluir(x.IDPVPedidoDadoBancario));
                    Parcela.DadosCheques?.ForEach(x => new PVPedidoDadoChequeBO(TransactionDB, Controller).Excluir(x.IDPVPedidoDadoCheque));
                    Parcela.MaquinariosUsado?.ForEach(x => new PVPedidoMaquinarioUsadoBO(TransactionDB, Controller).Excluir(x.IDPVPedidoMaquinarioUsado));
                }
                Excluir(Parcela.IDPVPedidoParcela);
            }
        }

        /// <summary>
        /// Saves the instalments; with RecalculaPorCambio, their values are converted by the
        /// exchange rate first (value times the rate).
        /// </summary>
        public void Salvar(List<PVPedidoParcela> Parcelas, TabelaDeCambioItem TabelaDeCambioItem, bool RecalculaPorCambio = false)
        {
            foreach (var Parcela in Parcelas ?? new List<PVPedidoParcela>())
            {
                if (RecalculaPorCambio && TabelaDeCambioItem != null)
                    Parcela.Valor = Math.Round(Parcela.Valor * TabelaDeCambioItem.Cotacao, 2);
                Salvar(Parcela);
            }
        }
    }
}
