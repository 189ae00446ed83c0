using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.plantio;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.domain.planoplantio;
using com.pelnedex.crm.domain.plantio;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.plantio
{
    /// <summary>
    /// The planting screen's rules over the device's planting record (the domain Plantio of
    /// CRM_Mobile.Domain, which the CRM.Regras business objects do not see): filling it from a
    /// cultivation plan, tying it to the visit, and finding a planting of the same key.
    /// </summary>
    public class PlantioBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly PlantioColheitaRepository plantioRep = PlantioColheitaRepository.Instance;

        public PlantioBO(ITransactionDB TransactionDB)
        {
            this.TransactionDB = TransactionDB;
        }

        /// <summary>
        /// Copies the cultivation plan into the planting: the plan itself, its season, property
        /// link, plot, cultivar, planting type, area, expected productivity, units and dates, and
        /// its observation when the planting has none. A new planting (none yet on the screen)
        /// starts here.
        /// </summary>
        public Plantio AtualizarPorPlanoDeCultivo(Plantio plantio, PlanoPlantio planoCultivo, DralaTraController Controller)
        {
            if (planoCultivo == null)
                return plantio;
            plantio ??= new Plantio();

            plantio.idPlanoCultivo = planoCultivo.idPlanoPlantio;
            plantio.PlanoCultivo_descricao = planoCultivo.descricao;
            plantio.idSafra = planoCultivo.idSafra;
            plantio.safra_descricao = planoCultivo.safra_descricao ?? plantio.safra_descricao;
            plantio.idVinculoImobiliario = planoCultivo.idVinculoImobiliario ?? plantio.idVinculoImobiliario;
            plantio.propriedade_descricao = planoCultivo.propriedade_descricao ?? plantio.propriedade_descricao;
            plantio.IdTalhaoFisicoPlanoCultivo = planoCultivo.idTalhao;
            plantio.idVariedade = planoCultivo.idCultivar ?? plantio.idVariedade;
            plantio.variedade_descricao = planoCultivo.cultivar_descricao ?? plantio.variedade_descricao;
            plantio.idTipoPlantio = planoCultivo.idTipoPlantio ?? plantio.idTipoPlantio;
            plantio.tipoPlantio_descricao = planoCultivo.tipoPlantio_descricao ?? plantio.tipoPlantio_descricao;
            plantio.area = planoCultivo.area;
            plantio.produtividadePrevista = planoCultivo.produtividadePrevista;
            plantio.idUnidadeDeMedidaArea = planoCultivo.idUnidadeDeMedidaArea ?? plantio.idUnidadeDeMedidaArea;
            plantio.idUnidadeDeMedidaProd = planoCultivo.idUnidadeDeMedidaProdutividade ?? plantio.idUnidadeDeMedidaProd;
            plantio.dataInicial = planoCultivo.dataPlantio ?? plantio.dataInicial;
            plantio.PrevisaoColheita = planoCultivo.dataColheita ?? plantio.PrevisaoColheita;
            if (string.IsNullOrEmpty(plantio.observacao))
                plantio.observacao = planoCultivo.observacao;
            return plantio;
        }

        /// <summary>
        /// The partner's plantings (the partner of the current visit) with the same property link,
        /// plot (none matching none), cultivar and season.
        /// </summary>
        public List<Plantio> BuscarPlantioPorPropriedadeTalhaoCultivarSafra(long idVinculoImobiliario, long? idTalhaoFisico, long idCultivar, long idSafra)
        {
            long idParceiro = Convert.ToInt64(RegraAtendimento.atendimento?.idParceiro);
            return (plantioRep.findPlantioDoParceiro(idParceiro) ?? new List<Plantio>())
                .Where(p => p.idVinculoImobiliario == idVinculoImobiliario
                         && p.IDTalhaoFisico == idTalhaoFisico
                         && p.idVariedade == idCultivar
                         && p.idSafra == idSafra)
                .ToList();
        }

        /// <summary>
        /// Ties a new planting to the visit being recorded on this device (its visit id, when it
        /// has none) and stamps the time of the change, as the planting save requires. A new
        /// planting (none yet on the screen) starts here.
        /// </summary>
        public Plantio AtualizarPorImeiSafra(Plantio plantio, DralaTraController Controller)
        {
            plantio ??= new Plantio();
            if (!plantio.idAtendimento.HasValue && RegraAtendimento.atendimento != null && RegraAtendimento.atendimento.idAtendimento > 0)
                plantio.idAtendimento = RegraAtendimento.atendimento.idAtendimento;
            plantio.DataHoraUltimaAtualizacao = Contexto.Instance.DataHoraAtual;
            return plantio;
        }
    }

    /// <summary>
    /// The planting checks and save of PlantioColheitaBO for the device's planting record (the
    /// domain Plantio), through RegraPlantio.
    /// </summary>
    public static class PlantioColheitaBOPlantio
    {
        /// <summary>
        /// A planting can be saved with its season, property, a positive area and, when both dates
        /// are given, an end not before its start; message says what is missing.
        /// </summary>
        public static bool Validar(this PlantioColheitaBO bo, Plantio plantio, out string message)
        {
            message = null;
            if (plantio == null || plantio.idSafra <= 0)
                message = Drarator.Commom.TZ.MSG_PREENCHAOCAMPO() + " Safra";
            else if (!plantio.idVinculoImobiliario.HasValue)
                message = Drarator.Commom.TZ.MSG_PREENCHAOCAMPO() + " Propriedade";
            else if ((plantio.area ?? 0) <= 0)
                message = Drarator.Commom.TZ.MSG_PREENCHAOCAMPO() + " Área";
            else if (plantio.dataInicial.HasValue && plantio.dataFinal.HasValue && plantio.dataFinal.Value.Date < plantio.dataInicial.Value.Date)
                message = "A data final não pode ser anterior à data inicial.";
            return message == null;
        }

        /// <summary>
        /// Saves the planting (insert or update, mirrored into the visit's list) through
        /// RegraPlantio; a failure is thrown with its message.
        /// </summary>
        public static void Salvar(this PlantioColheitaBO bo, Plantio plantio, DralaTraController Controller)
        {
            plantio.DataHoraUltimaAtualizacao = Contexto.Instance.DataHoraAtual;
            var retorno = RegraPlantio.SalvarOuAtualizar(plantio, false, null, true);
            if (!retorno.Item1)
                throw new Exception(retorno.Item2);
        }
    }
}
