using CRM.DAO.utils;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Plantiocolheita: the reads and writes the screens make, through PlantioColheitaDAO.
    /// </summary>
    public partial class PlantioColheitaBO
    {
        private readonly PlantioColheitaDAO PlantioColheitaDAO;

        public PlantioColheitaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PlantioColheitaDAO = new PlantioColheitaDAO(TransactionDB, Controller);
        }

        public Task<Plantiocolheita> GetAsync(long IDPlantioColheita)
        {
            return PlantioColheitaDAO.GetAsync(IDPlantioColheita);
        }

        public Task<decimal> GetAreaDoPlantioChaveAsync(long IDVinculoImobiliario, long IDSafra, long? IDVariedade, long? IDTalhaoFisico = null)
        {
            return PlantioColheitaDAO.GetAreaDoPlantioChaveAsync(IDVinculoImobiliario, IDSafra, IDVariedade, IDTalhaoFisico);
        }

        public Task<decimal?> GetAreaPlantioPorTalhaoFisicoAsync(long IDTalhaoFisico, long IDSafra, long? IDVariedade)
        {
            return PlantioColheitaDAO.GetAreaPlantioPorTalhaoFisicoAsync(IDTalhaoFisico, IDSafra, IDVariedade);
        }

        public decimal GetAreaPlanoPorIDTalhao(long IDTalhao)
        {
            return PlantioColheitaDAO.GetAreaPlanoPorIDTalhao(IDTalhao);
        }

        public Task<decimal> GetAreaDaPropriedadeChaveAsync(long IDVinculoImobiliario, long IDTalhaoFisico)
        {
            return PlantioColheitaDAO.GetAreaDaPropriedadeChaveAsync(IDVinculoImobiliario, IDTalhaoFisico);
        }

        public List<ContainerSOLMERAPlantio> GetSOLMERAPlantio(long IDPlantio)
        {
            return PlantioColheitaDAO.GetSOLMERAPlantio(IDPlantio);
        }

        public List<ContainerSOLMERAColheita> GetSOLMERAColheita(long IDColheita)
        {
            return PlantioColheitaDAO.GetSOLMERAColheita(IDColheita);
        }

        public Plantiocolheita Get(long ID)
        {
            return PlantioColheitaDAO.GetGeneric(ID);
        }

        /// <summary>
        /// The harvest screen's settings, each by its key, with "0" for a setting not given.
        /// </summary>
        public static Dictionary<string, string> GetConfiguracoesColheita()
        {
            var configuracoesBO = new ConfiguracoesBO();
            var chaves = new[]
            {
                DCConfiguracao.COLHEITA_EXIBICAO_ABAPRODUTIVIDADE,
                DCConfiguracao.COLHEITA_EXIBICAO_DECENDIO,
                DCConfiguracao.COLHEITA_EXIBICAO_IMAGEM,
                DCConfiguracao.COLHEITA_EXIBICAO_OBSERVACAO,
                DCConfiguracao.COLHEITA_EXIBICAO_PLANOCULTIVO,
                DCConfiguracao.COLHEITA_EXIBICAO_STAND,
                DCConfiguracao.COLHEITA_EXIBICAO_DATAINICIODATATERMINO,
                DCConfiguracao.COLHEITA_EXIBICAO_PLANTASPORMETRO,
                DCConfiguracao.COLHEITA_EXIBICAO_PRODUTIVIDADE,
                DCConfiguracao.COLHEITA_EXIBICAO_PRODUCAOTOTAL,
                DCConfiguracao.COLHEITA_OBSERVACAO_CARACTERESMINIMOS,
                DCConfiguracao.EXIBIR_AREA_A_COLHER,
                DCConfiguracao.EXIBIR_ENTREGA_AREA_A_COLHER,
                DCConfiguracao.EXIBIR_PRODUTIVIDADE_AREA_A_COLHER,
                DCConfiguracao.ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES
            };
            var configuracoes = new Dictionary<string, string>();
            foreach (var chave in chaves)
                configuracoes[chave] = configuracoesBO.GetValorConfiguracao(chave) ?? "0";
            return configuracoes;
        }

        /// <summary>
        /// Whether the planting of the partner, season and property already has a later activity
        /// (a harvest recorded from it), which locks its key fields.
        /// </summary>
        public bool VerificarSeExisteAtividadesDoPlantio(long IDParceiro, long IDSafra, long IDVinculoImobiliario)
        {
            return PlantioColheitaDAO.ExisteColheitaDeOrigemPlantio(IDParceiro, IDSafra, IDVinculoImobiliario);
        }
    }
}
