using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.arquitetura.repository.obra;
using com.pelnedex.crm.arquitetura.repository.planodeinsumo;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.oportunidade
{
    /// <summary>
    /// The partner's registration situation, opened from the opportunity when a stage finds
    /// pending registrations (extras "idParceiro", "idEtapa", "idLocal"): each complementary
    /// registration with how many records the partner has, in red when it has none; tapping one
    /// lists its records. The caller checks the situation again when this screen closes.
    /// </summary>
    [Activity(Label = "SituacaoCadastralParceiroActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class SituacaoCadastralParceiroActivity : CRMActivity
    {
        /// <summary>
        /// One line of the summary: the registration, its record count, and whether it is shown
        /// as pending; Registros fills the record list when the line is tapped.
        /// </summary>
        public class SituacaoCadastralComplementarItemController
        {
            public string Descricao { get; set; }
            public int Quantidade { get; set; }
            public bool PintarDeVermelho { get; set; }
            public Func<BaseAdapter> Registros { get; set; }
        }

        private ListView ovLV_Cadastros => FindViewById<ListView>(Resource.Id.ovLV_Cadastros);
        private ListView ovLV_Registros => FindViewById<ListView>(Resource.Id.ovLV_Registros);

        private long idParceiro = -1;
        private List<SituacaoCadastralComplementarItemController> itens;

        public SituacaoCadastralParceiroActivity() : base(Resource.String.situacao_cadastral_titulo, "", true, false)
        {
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.SituacaoCadastralParceiroActivity);

            idParceiro = Intent.GetLongExtra("idParceiro", -1);

            ovLV_Cadastros.ItemClick += (s, e) =>
            {
                ovLV_Registros.Adapter = itens[e.Position].Registros();
            };

            try
            {
                await PreencheSituacao();
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }

        private async Task PreencheSituacao()
        {
            var propriedades = PropriedadeRepository.Instance.findPropriedadesDoParceiro(idParceiro, false, true);
            var obras = await ObraRepository.Instance.GetObras(null, "", 0, int.MaxValue, idParceiro);
            var planos = PlanoDeInsumoRepository.Instance.findPlanoDeInsumoDoParceiro(-1, idParceiro, true);

            itens = new List<SituacaoCadastralComplementarItemController>
            {
                Item(Resource.String.situacao_cadastral_propriedades, propriedades.Count, () => new CadastrosComplementaresPropriedadeListViewAdapter(this, propriedades)),
                Item(Resource.String.situacao_cadastral_obras, obras.Count, () => new CadastrosComplementaresObraListViewAdapter(this, obras)),
                Item(Resource.String.situacao_cadastral_planos_insumo, planos.Count, () => new CadastrosComplementaresPlanoSafraListViewAdapter(this, planos)),
            };

            ovLV_Cadastros.Adapter = new CadastrosComplementaresListViewAdapter(this, itens);
        }

        private SituacaoCadastralComplementarItemController Item(int descricao, int quantidade, Func<BaseAdapter> registros)
        {
            return new SituacaoCadastralComplementarItemController
            {
                Descricao = GetString(descricao),
                Quantidade = quantidade,
                PintarDeVermelho = quantidade == 0,
                Registros = registros
            };
        }
    }
}
