using CRM.Entidades.container;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ParceiroClassificacaoParceiro: the reads and writes the screens make, through ParceiroClassificacaoParceiroDAO.
    /// </summary>
    public partial class ParceiroClassificacaoParceiroBO
    {
        private readonly ParceiroClassificacaoParceiroDAO ParceiroClassificacaoParceiroDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ParceiroClassificacaoParceiroBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            ParceiroClassificacaoParceiroDAO = new ParceiroClassificacaoParceiroDAO(TransactionDB, Controller);
        }

        public Task SalvarAsync(ParceiroClassificacaoParceiro ParceiroClassificacaoParceiro)
        {
            return ParceiroClassificacaoParceiroDAO.SalvarAsync(ParceiroClassificacaoParceiro);
        }

        public ParceiroClassificacaoParceiro GetPorParceiro(long IDParceiro)
        {
            return ParceiroClassificacaoParceiroDAO.GetPorParceiro(IDParceiro);
        }

        /// <summary>
        /// The partner's classification group with its classifications, when asked.
        /// </summary>
        public ParceiroClassificacaoParceiro GetPorParceiro(long IDParceiro, bool CarregarClassificacoes)
        {
            var ParceiroClassificacaoParceiro = ParceiroClassificacaoParceiroDAO.GetPorParceiro(IDParceiro);
            if (ParceiroClassificacaoParceiro != null && CarregarClassificacoes)
            {
                var Classificacoes = new ParceiroClassificacaoDAO(TransactionDB, Controller)
                    .GetPorParceiroClassificacaoParceiro(ParceiroClassificacaoParceiro.IDParceiroClassificacaoParceiro);
                Classificacoes.ForEach(CarregaClassificacaoEItem);
                ParceiroClassificacaoParceiro.ListParceiroClassificacao = Classificacoes;
            }
            return ParceiroClassificacaoParceiro;
        }

        /// <summary>
        /// The partner's classification group (null when the partner has none yet). With
        /// CarregarClassificacoes its classifications come along, narrowed by the filter: the
        /// classification and item chosen (0 for any) and the validity window (a classification
        /// starting on or after DataInicioVigencia and ending, when it ends, on or before
        /// DataFimVigencia).
        /// </summary>
        public async Task<ParceiroClassificacaoParceiro> GetParceiroClassificacaoAndroidAsync(ContainerFiltroParceiroClassificacao Filtro, bool CarregarClassificacoes = false)
        {
            var ParceiroClassificacaoParceiro = await ParceiroClassificacaoParceiroDAO.GetPorParceiroAsync(Filtro.IDParceiro);
            if (ParceiroClassificacaoParceiro == null || !CarregarClassificacoes)
                return ParceiroClassificacaoParceiro;

            IEnumerable<ParceiroClassificacao> Classificacoes = await CarregarParceiroClassificacoesAsync(ParceiroClassificacaoParceiro.IDParceiroClassificacaoParceiro);
            if (Filtro.IDClassificacaoParceiro != 0)
                Classificacoes = Classificacoes.Where(c => c.IDClassificacaoParceiro == Filtro.IDClassificacaoParceiro);
            if (Filtro.IDItemClassificacaoParceiro != 0)
                Classificacoes = Classificacoes.Where(c => c.ClassificacaoParceiroEntidade?.IDItemClassificacaoParceiro == Filtro.IDItemClassificacaoParceiro);
            if (Filtro.DataInicioVigencia != null)
                Classificacoes = Classificacoes.Where(c => c.DataInicioVigencia.Date >= Filtro.DataInicioVigencia.Value.Date);
            if (Filtro.DataFimVigencia != null)
                Classificacoes = Classificacoes.Where(c => c.DataFimVigencia == null || c.DataFimVigencia.Value.Date <= Filtro.DataFimVigencia.Value.Date);
            ParceiroClassificacaoParceiro.ListParceiroClassificacao = Classificacoes.ToList();
            return ParceiroClassificacaoParceiro;
        }

        /// <summary>
        /// The classifications of a partner's group, each with its classification and item.
        /// </summary>
        public async Task<List<ParceiroClassificacao>> CarregarParceiroClassificacoesAsync(long IDParceiroClassificacaoParceiro)
        {
            var Classificacoes = await new ParceiroClassificacaoDAO(TransactionDB, Controller).GetPorParceiroClassificacaoParceiroAsync(IDParceiroClassificacaoParceiro);
            var ClassificacaoParceiroDAO = new ClassificacaoParceiroDAO(TransactionDB, Controller);
            var ItemClassificacaoParceiroDAO = new ItemClassificacaoParceiroDAO(TransactionDB, Controller);
            foreach (var Classificacao in Classificacoes)
            {
                Classificacao.ClassificacaoParceiroEntidade = await ClassificacaoParceiroDAO.GetGenericAsync(Classificacao.IDClassificacaoParceiro);
                var IDItem = Classificacao.ClassificacaoParceiroEntidade?.IDItemClassificacaoParceiro;
                if (IDItem != null)
                    Classificacao.ItemClassificacaoParceiroEntidade = await ItemClassificacaoParceiroDAO.GetGenericAsync(IDItem.Value);
            }
            return Classificacoes;
        }

        private void CarregaClassificacaoEItem(ParceiroClassificacao Classificacao)
        {
            Classificacao.ClassificacaoParceiroEntidade = new ClassificacaoParceiroDAO(TransactionDB, Controller).GetGeneric(Classificacao.IDClassificacaoParceiro);
            var IDItem = Classificacao.ClassificacaoParceiroEntidade?.IDItemClassificacaoParceiro;
            if (IDItem != null)
                Classificacao.ItemClassificacaoParceiroEntidade = new ItemClassificacaoParceiroDAO(TransactionDB, Controller).GetGeneric(IDItem.Value);
        }
    }
}
