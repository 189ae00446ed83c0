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
    /// Rules over Vistoria: the reads and writes the screens make, through VistoriaDAO.
    /// </summary>
    public partial class VistoriaBO
    {
        private readonly VistoriaDAO VistoriaDAO;

        public VistoriaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            VistoriaDAO = new VistoriaDAO(TransactionDB, Controller);
        }

        public bool ChecarVistoria(long IDSafra, long? IDVinculoImobiliario, long? IDTalhaofisico)
        {
            return VistoriaDAO.ChecarVistoria(IDSafra, IDVinculoImobiliario, IDTalhaofisico);
        }

        public List<ContainerSOLMERAVistoria> GetSOLMERAVistoria(long IDVistoria)
        {
            return VistoriaDAO.GetSOLMERAVistoria(IDVistoria);
        }

        public bool ChecarPlantio(long idSafra, long idVinculoImobiliario, long? IDTalhaoFisico = null, long? IDVariedade = null)
        {
            return VistoriaDAO.ChecarPlantio(idSafra, idVinculoImobiliario, IDTalhaoFisico, IDVariedade);
        }

        public decimal? GetAreaPlantioPorTalhaoFisico(long IDTalhaoFisico, long IDSafra)
        {
            return VistoriaDAO.GetAreaPlantioPorTalhaoFisico(IDTalhaoFisico, IDSafra);
        }

        public List<Vistoriaimagem> GetListVistoriaImagem(long IDVistoria)
        {
            return VistoriaDAO.GetListVistoriaImagem(IDVistoria);
        }

        public decimal GetAreaDoPlantioChave(long IDVinculoImobiliario, long IDSafra, long IDVariedade, long? IDTalhaoFisico = null)
        {
            return VistoriaDAO.GetAreaDoPlantioChave(IDVinculoImobiliario, IDSafra, IDVariedade, IDTalhaoFisico);
        }

        /// <summary>
        /// The inspection screen's settings (which fields it shows, and how: "0", "1" or "2", the
        /// minimum number of images and of note characters), each by its key, with "0" for a
        /// setting not given.
        /// </summary>
        public static Dictionary<string, string> GetConfiguracoesVistoria()
        {
            var configuracoesBO = new ConfiguracoesBO();
            var chaves = new[]
            {
                "VISTORIA_EXIBICAO_BIENALIDADE",
                "VISTORIA_EXIBICAO_CONDICOESCLIMATICAS",
                "VISTORIA_EXIBICAO_DATAFLORADAPRINCIPAL",
                "VISTORIA_EXIBICAO_DESENVOLVIMENTO",
                "VISTORIA_EXIBICAO_ENFOLHAMENTO",
                "VISTORIA_EXIBICAO_ESTADIO",
                "VISTORIA_EXIBICAO_GERMINACAO",
                "VISTORIA_EXIBICAO_IMAGEM",
                "VISTORIA_EXIBICAO_IMAGEMQTDMINIMA",
                "VISTORIA_EXIBICAO_OBSERVACAO",
                "VISTORIA_EXIBICAO_PLANOCULTIVO",
                "VISTORIA_EXIBICAO_PLANTASPORMETRO",
                "VISTORIA_EXIBICAO_PREVISAOCOLHEITA",
                "VISTORIA_EXIBICAO_STAND",
                "VISTORIA_EXIBICAO_STANDQUANTIDADE",
                "VISTORIA_EXIBICAO_TIPODEPLANTIO",
                "VISTORIA_EXIBICAO_UNIFORMIDADE",
                "VISTORIA_OBSERVACAO_CARACTERESMINIMOS"
            };
            var configuracoes = new Dictionary<string, string>();
            foreach (var chave in chaves)
                configuracoes[chave] = configuracoesBO.GetValorConfiguracao(chave) ?? "0";
            return configuracoes;
        }
    }
}
