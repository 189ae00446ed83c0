using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over PulverizacaoNova (the sprayings recorded in a visit), through PulverizacaoNovaDAO.
    /// </summary>
    public partial class PulverizacaoNovaBO
    {
        private readonly PulverizacaoNovaDAO PulverizacaoNovaDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PulverizacaoNovaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            PulverizacaoNovaDAO = new PulverizacaoNovaDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The visit's sprayings, each with its property, crop and variety, its products and its
        /// signatures.
        /// </summary>
        public List<PulverizacaoNova> GetListPorAtendimento(long IDAtendimento)
        {
            var pulverizacoes = PulverizacaoNovaDAO.GetListPulverizacoesAtendimento(IDAtendimento);
            var propriedadeDAO = new PropriedadeDAO(TransactionDB, Controller);
            var culturaDAO = new CulturaDAO(TransactionDB, Controller);
            var variedadeDAO = new VariedadeDAO(TransactionDB, Controller);
            var produtoDAO = new PulverizacaoNovaProdutoDAO(TransactionDB, Controller);
            var assinaturaDAO = new PulverizacaoNovaAssinaturaDAO(TransactionDB, Controller);
            foreach (var pulverizacao in pulverizacoes)
            {
                if (pulverizacao.IDPropriedade.HasValue)
                    pulverizacao.PropriedadeEntidade = propriedadeDAO.Get(pulverizacao.IDPropriedade.Value);
                if (pulverizacao.IDCultura.HasValue)
                    pulverizacao.CulturaEntidade = culturaDAO.Get(pulverizacao.IDCultura.Value);
                if (pulverizacao.IDVariedade.HasValue)
                    pulverizacao.VariedadeEntidade = variedadeDAO.Get(pulverizacao.IDVariedade.Value);
                pulverizacao.ListaPulverizacaoNovaProdutos = produtoDAO.GetListByIDPulverizacaoNova(pulverizacao.IDPulverizacaoNova);
                pulverizacao.ListAssinaturas = assinaturaDAO.GetListPorPulverizacao(pulverizacao.IDPulverizacaoNova);
            }
            return pulverizacoes;
        }
    }
}
