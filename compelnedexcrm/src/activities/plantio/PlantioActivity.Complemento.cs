using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.plantio
{
    /// <summary>
    /// The two helpers the built OnCreate (PlantioActivity.Tela.cs) and the loading piece
    /// (PlantioActivity.Inicializacao.cs) call and no piece holds.
    /// </summary>
    public partial class PlantioActivity : CRMActivity
    {
        /// <summary>
        /// Reads the planting's complement and fills its fields, the reverse of
        /// SalvarPlantioColheitaComplemento; stand and stage selections come from it in the
        /// selection loader.
        /// </summary>
        private void PreenchePlantioColheitaComplemento()
        {
            plantioColheitaComplemento = new PlantioColheitaComplementoBO(null).Get(plantio.IDPlantioColheitaComplemento);
            if (plantioColheitaComplemento == null)
                return;

            ovTXT_Stand.Text = plantioColheitaComplemento.StandEntidade?.Descricao;
            ovTXT_EstadioFenologico.Text = plantioColheitaComplemento.EstagioEntidade?.Descricao;
            ovTXT_DataSemeadura.Text = plantioColheitaComplemento.DataSemeadura?.ToShortDateString();
            ovTXT_DataFlorada.Text = plantioColheitaComplemento.DataFlorada?.ToShortDateString();
            ovTXT_SementesPorMetro.Text = plantioColheitaComplemento.SementesPorMetro?.ToString();
            ovTXT_PlantasPorMetro.Text = plantioColheitaComplemento.PlantasPorMetro?.ToString();
            ovTXT_Semeadura.Text = plantioColheitaComplemento.Semeadura?.ToString();
            ovTXT_Espacamento.Text = plantioColheitaComplemento.EspacamentoLinha?.ToString();

            IrrigadoSelecionado = new ContainerSeletorSimNao() { ID = plantioColheitaComplemento.Irrigado, Descricao = plantioColheitaComplemento.Irrigado == 1 ? TZ.TXT_SIM() : TZ.TXT_NAO() };
            PossuiSeguroSelecionado = new ContainerSeletorSimNao() { ID = plantioColheitaComplemento.PossuiSeguro, Descricao = plantioColheitaComplemento.PossuiSeguro == 1 ? TZ.TXT_SIM() : TZ.TXT_NAO() };
            ovTXT_Irrigado.Text = IrrigadoSelecionado.Descricao;
            ovTXT_PossuiSeguro.Text = PossuiSeguroSelecionado.Descricao;
        }

        /// <summary>
        /// Marks whether an existing planting still has no image; a new planting counts as having
        /// none.
        /// </summary>
        private void ValidaSeExisteImagem()
        {
            PlantioExistenteSemImagem = !IDPlantio.HasValue
                || !new PlantioColheitaImagemBO().GetListPorPlantioColheita(IDPlantio.Value, true).Any();
        }
    }
}
