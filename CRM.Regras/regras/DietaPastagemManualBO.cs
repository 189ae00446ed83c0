using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over DietaPastagemManual: the reads and writes the screens make, through DietaPastagemManualDAO.
    /// </summary>
    public partial class DietaPastagemManualBO
    {
        private readonly DietaPastagemManualDAO DietaPastagemManualDAO;

        public DietaPastagemManualBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            DietaPastagemManualDAO = new DietaPastagemManualDAO(TransactionDB, Controller);
        }

        public DietaPastagemManual Get(long IdDietaPastagemManual)
        {
            return DietaPastagemManualDAO.Get(IdDietaPastagemManual);
        }

        public DietaPastagemManual GetConsumoDeDietasPorIdVistoriaIdProdutoEAno(long? IDVistoria, long IDDietaPastagemManual, long IDProduto, int Ano)
        {
            return DietaPastagemManualDAO.GetConsumoDeDietasPorIdVistoriaIdProdutoEAno(IDVistoria, IDDietaPastagemManual, IDProduto, Ano);
        }

        public List<DietaPastagemManual> GetListDietaPastagemManualPorIdDieta(long IDDieta)
        {
            return DietaPastagemManualDAO.GetListDietaPastagemManualPorIdDieta(IDDieta);
        }

        public bool Salvar(DietaPastagemManual _DietaPastagemManual, DCOperacao operacao = DCOperacao.odInsert)
        {
            return DietaPastagemManualDAO.Salvar(_DietaPastagemManual, operacao);
        }

        public bool Excluir(long IdDietaPastagemManual)
        {
            return DietaPastagemManualDAO.Excluir(IdDietaPastagemManual);
        }

        public void ExcluiPorIdVistoriaProdutoEAno(long IDVistoria, long IDProduto, int Ano)
        {
            DietaPastagemManualDAO.ExcluiPorIdVistoriaProdutoEAno(IDVistoria, IDProduto, Ano);
        }

        public void ExcluiPorIdVistoria(long IDVistoria)
        {
            DietaPastagemManualDAO.ExcluiPorIdVistoria(IDVistoria);
        }

        /// <summary>The consumption of the product in the year by every diet of the inspection.</summary>
        public DietaPastagemManual GetConsumoDeDietasPorIdVistoriaIdProdutoEAno(long? IDVistoria, long IDProduto, int Ano)
        {
            return DietaPastagemManualDAO.GetConsumoDeDietasPorIdVistoriaIdProdutoEAno(IDVistoria, -1L, IDProduto, Ano);
        }

        /// <summary>True when the diet already has this pasture product in the year.</summary>
        public bool PossuiPastagemManualMesmoAno(long IDDieta, long IDProduto, int Ano)
        {
            return DietaPastagemManualDAO.PossuiPastagemManualDietaMesmoAno(IDDieta, IDProduto, Ano);
        }

        /// <summary>
        /// The diet screen's months for a pasture product of the inspection in the year: with no
        /// pre-pasture (manual pasture record) every month is without production; months the pasture
        /// does not produce (or has no production) are listed apart; for the others, the production
        /// less what the inspection's other diets consume (this item, IdDietaPastagemManual, left
        /// out), never below zero.
        /// </summary>
        public DietaPastagemManulScreenContainer GeraScreenContainer(long IDVistoria, long IdDietaPastagemManual, long IDProduto, int Ano)
        {
            var container = new DietaPastagemManulScreenContainer();
            var pastagemDAO = new PastagemManualDAO(DietaPastagemManualDAO.TransactionDB);
            var producao = pastagemDAO.GetValoresProducaoPorIdVistoriaIdProdutoEAno(IDVistoria, IDProduto, Ano);
            if (producao == null)
            {
                for (int mes = 1; mes <= 12; mes++)
                    container.CamposSemProducao.Add(mes);
                return container;
            }

            var mesesSemProducao = pastagemDAO.GetIndiceMesesNaoProduzPastagemManualPorVistoriaEProdutoComAno(IDVistoria, IDProduto, Ano) ?? new List<int>();
            var consumoOutras = DietaPastagemManualDAO.GetConsumoDeDietasPorIdVistoriaIdProdutoEAno(IDVistoria, IdDietaPastagemManual, IDProduto, Ano);
            decimal?[] producoes = { producao.Producao_Mes1, producao.Producao_Mes2, producao.Producao_Mes3, producao.Producao_Mes4, producao.Producao_Mes5, producao.Producao_Mes6,
                                     producao.Producao_Mes7, producao.Producao_Mes8, producao.Producao_Mes9, producao.Producao_Mes10, producao.Producao_Mes11, producao.Producao_Mes12 };
            decimal?[] consumos = { consumoOutras.Consumo_Mes1, consumoOutras.Consumo_Mes2, consumoOutras.Consumo_Mes3, consumoOutras.Consumo_Mes4, consumoOutras.Consumo_Mes5, consumoOutras.Consumo_Mes6,
                                    consumoOutras.Consumo_Mes7, consumoOutras.Consumo_Mes8, consumoOutras.Consumo_Mes9, consumoOutras.Consumo_Mes10, consumoOutras.Consumo_Mes11, consumoOutras.Consumo_Mes12 };
            for (int mes = 1; mes <= 12; mes++)
            {
                if (mesesSemProducao.Contains(mes) || producoes[mes - 1] == null)
                {
                    container.CamposSemProducaoPastagem.Add(mes);
                    continue;
                }
                container.ProducaoValor[mes] = Math.Max(0m, producoes[mes - 1].Value - (consumos[mes - 1] ?? 0m));
            }
            return container;
        }
    }
}
