using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.exception;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over EscoamentoParceiro: the reads and writes the screens make, through EscoamentoParceiroDAO.
    /// </summary>
    public partial class EscoamentoParceiroBO
    {
        private readonly EscoamentoParceiroDAO EscoamentoParceiroDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public EscoamentoParceiroBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            EscoamentoParceiroDAO = new EscoamentoParceiroDAO(TransactionDB, Controller);
        }

        public EscoamentoParceiro Get(long? IDEscoamentoParceiro = null)
        {
            return EscoamentoParceiroDAO.Get(IDEscoamentoParceiro);
        }

        public System.Threading.Tasks.Task<EscoamentoParceiro> GetAsync(long? IDEscoamentoParceiro = null)
        {
            return EscoamentoParceiroDAO.GetAsync(IDEscoamentoParceiro);
        }

        public Task Excluir(long IDEscoamentoParceiro)
        {
            return EscoamentoParceiroDAO.Excluir(IDEscoamentoParceiro);
        }
    
        /// <summary>
        /// Throws when the record can no longer be edited: it was finalised or cancelled.
        /// </summary>
        public void ValidaEdicaoEscoamento(EscoamentoParceiro EscoamentoParceiro)
        {
            if (EscoamentoParceiro == null)
                return;
            if (EscoamentoParceiro.DataFinalizado != null || EscoamentoParceiro.Status == EscoamentoParceitoStatus.Finalizado)
                throw new RegraNegocioException("Escoamento finalizado: disponível apenas para visualização.");
            if ((int)EscoamentoParceiro.Status == (int)EscoamentoParceiro.EnumStatusEscoamento.Cancelado)
                throw new RegraNegocioException("Escoamento cancelado: disponível apenas para visualização.");
        }

        /// <summary>
        /// The customer share (value and quantity) is a percentage: it must lie between 0 and 100.
        /// </summary>
        public void ValidaCustomerShare(EscoamentoParceiro EscoamentoParceiro)
        {
            if (EscoamentoParceiro.CustomerShare < 0 || EscoamentoParceiro.CustomerShare > 100)
                throw new RegraNegocioException("O customer share deve estar entre 0 e 100%.");
            if (EscoamentoParceiro.QuantidadeCustomerShare < 0 || EscoamentoParceiro.QuantidadeCustomerShare > 100)
                throw new RegraNegocioException("O customer share da quantidade deve estar entre 0 e 100%.");
        }

        public Task<long> GetNextCodigoEscoamentoParceiro()
        {
            return EscoamentoParceiroDAO.GetNextCodigoAsync();
        }

        /// <summary>
        /// Saves the record (a new one takes the next id and code) and, unless SomenteCabecalho,
        /// its products with their periods. Finalizar closes it (status Finalizado, finish date);
        /// Cancelar cancels it. With ValidarCompleto the partner and season must be set.
        /// TransactionDBExterno, when given, runs the product and period saves in that
        /// transaction. Returns true once saved.
        /// </summary>
        public async Task<bool> SalvarAsync(EscoamentoParceiro EscoamentoParceiro, bool SomenteCabecalho, ITransactionDB TransactionDBExterno, bool Finalizar, bool Cancelar, bool ValidarCompleto)
        {
            if (ValidarCompleto && (EscoamentoParceiro.IDParceiro <= 0 || EscoamentoParceiro.IDSafra <= 0))
                throw new RegraNegocioException("Informe o parceiro e a safra do escoamento.");

            var transacao = TransactionDBExterno ?? TransactionDB;
            var controller = Controller ?? DralaTraController.Instance;
            if (EscoamentoParceiro.IDEscoamentoParceiro <= 0)
                EscoamentoParceiro.IDEscoamentoParceiro = controller.GetNextID("ESCOAMENTOPARCEIRO", "", null, transacao);
            if (string.IsNullOrEmpty(EscoamentoParceiro.Codigo))
                EscoamentoParceiro.Codigo = (await EscoamentoParceiroDAO.GetNextCodigoAsync()).ToString();
            if (Finalizar)
            {
                EscoamentoParceiro.Status = EscoamentoParceitoStatus.Finalizado;
                EscoamentoParceiro.DataFinalizado = Contexto.Instance.DataHoraAtual;
            }

            await EscoamentoParceiroDAO.Salvar(EscoamentoParceiro);

            if (!SomenteCabecalho && EscoamentoParceiro.Produtos != null)
            {
                var ProdutoBO = new EscoamentoProdutoBO(transacao, Controller);
                foreach (var Produto in EscoamentoParceiro.Produtos)
                {
                    Produto.IDEscoamentoParceiro = EscoamentoParceiro.IDEscoamentoParceiro;
                    await ProdutoBO.SalvarAsync(Produto);
                }
            }

            if (Cancelar)
                EscoamentoParceiroDAO.CancelarEscoamento(EscoamentoParceiro.IDEscoamentoParceiro);
            return true;
        }
    }
}
