using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.com.pelnedex.crm.activities.frequenciaatividadeslocalfaturamento;
using com.pelnedex.crm.com.pelnedex.crm.adapters.frequenciadeatividades;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.frequenciadeatividades
{
    /// <summary>
    /// Entry of the activity-frequency screens: a partner is picked, the billing locations of the
    /// partner's activities are listed, and a location opens FrequenciaDeAtividadesLocalFaturamentoActivity
    /// (extra IDFrequenciaDeAtividadesLocalFaturamentoProduto, -1 for a new one) with the partner's
    /// frequency and activity set in the static controllers those screens read.
    /// </summary>
    [Activity(Label = "ConsultaFrequenciaDeAtividadesActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class ConsultaFrequenciaDeAtividadesActivity : CRMActivity
    {
        private const int LIMITE_RESULTADOS = 50;

        EditText ovTXT_Parceiro => FindViewById<EditText>(Resource.Id.ovTXT_Parceiro);
        ListView ovLV_Listagem => FindViewById<ListView>(Resource.Id.ovLV_Listagem);
        LinearLayout ovLV_empty => FindViewById<LinearLayout>(Resource.Id.ovLV_empty);

        Parceiro parceiroSelecionado;
        FrequenciaDeAtividades frequenciaDeAtividades;
        List<FrequenciaDeAtividadesDoParceiro> atividadesDoParceiro = new List<FrequenciaDeAtividadesDoParceiro>();

        string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.Parceiro));

        public ConsultaFrequenciaDeAtividadesActivity() : base(Resource.String.frequenciadeatividades, string.Empty, false, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.consultafrequenciadeatividades_layout);

            ovTXT_Parceiro.Hint = nomenclaturaParceiro;
            ovTXT_Parceiro.Click += OvTXT_Parceiro_Click;
            ovLV_Listagem.ItemClick += ovLV_Listagem_ItemClick;
            ovLV_empty.Visibility = ViewStates.Visible;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_padrao, menu);
            menu.FindItem(Resource.Id.action_novo).SetVisible(true);
            menu.FindItem(Resource.Id.action_salvar).SetVisible(false);
            menu.FindItem(Resource.Id.action_excluir).SetVisible(false);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_novo)
            {
                if (parceiroSelecionado == null)
                {
                    DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.NecessarioSelecionarParceiro), nomenclaturaParceiro), DCMessagePosition.Bottom);
                }
                else
                {
                    // A new billing location gets a new activity of the partner; both are stored
                    // by the detail screens (their ids are -1 until then).
                    FrequenciaDeAtiviadesController.FrequenciaDeAtividades = frequenciaDeAtividades;
                    FrequenciaDeAtividadesDoParceiroController.FrequenciaDeAtividadesDoParceiro = new FrequenciaDeAtividadesDoParceiro
                    {
                        IDFrequenciaDeAtividadesDoParceiro = -1,
                        IDFrequenciaDeAtividades = frequenciaDeAtividades.IDFrequenciaDeAtividades
                    };
                    AbreLocalFaturamento(-1);
                }
            }
            return base.OnOptionsItemSelected(item);
        }

        private void OvTXT_Parceiro_Click(object sender, System.EventArgs e)
        {
            abreSeletorPopupLimitado(nomenclaturaParceiro, new BuscaParceiroBO().SeletorParceiro(string.Empty, LIMITE_RESULTADOS).ReturnListParceiro, (View)sender, (s1, e1) =>
            {
                parceiroSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<Parceiro>();
                ((EditText)sender).Text = parceiroSelecionado.Descricao;
                CarregaFrequenciaDoParceiro();
                PreencheTela();
            }, descricao => new BuscaParceiroBO().SeletorParceiro(descricao, LIMITE_RESULTADOS).ReturnListParceiro);
        }

        /// <summary>
        /// The partner's stored frequency and activities; a partner without one gets a new
        /// frequency (id -1), stored by the detail screens on the first save.
        /// </summary>
        private void CarregaFrequenciaDoParceiro()
        {
            frequenciaDeAtividades = new FrequenciaDeAtividadesBO().GetPorParceiro(parceiroSelecionado.IDParceiro);
            if (frequenciaDeAtividades == null)
            {
                frequenciaDeAtividades = new FrequenciaDeAtividades
                {
                    IDFrequenciaDeAtividades = -1,
                    IDParceiro = parceiroSelecionado.IDParceiro,
                    IDFilial = Contexto.Instance.IDFilial,
                    IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial
                };
                atividadesDoParceiro = new List<FrequenciaDeAtividadesDoParceiro>();
            }
            else
            {
                atividadesDoParceiro = new FrequenciaDeAtividadesDoParceiroBO().GetListPorFrequenciaDeAtividades(frequenciaDeAtividades.IDFrequenciaDeAtividades);
            }
            FrequenciaDeAtiviadesController.FrequenciaDeAtividades = frequenciaDeAtividades;
        }

        public async void PreencheTela()
        {
            try
            {
                List<ContainerBuscaFrequenciaDeAtividades> lista = await SelecionaRegistrosAsync();
                ovLV_Listagem.Adapter = new FrequenciaDeAtividadesLocalDeFaturamentoAdapter(this, lista);
                ovLV_empty.Visibility = lista.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            }
            catch (System.Exception e)
            {
                DCUtils.MostraMensagem(e.Message, DCMessagePosition.Bottom);
            }
        }

        /// <summary>
        /// The billing locations of each of the partner's activities, each row carrying its
        /// activity's description, module and recurrence days.
        /// </summary>
        private async Task<List<ContainerBuscaFrequenciaDeAtividades>> SelecionaRegistrosAsync()
        {
            var lista = new List<ContainerBuscaFrequenciaDeAtividades>();
            foreach (var atividade in atividadesDoParceiro)
            {
                var locais = await new ContainerBuscaFrequenciaDeAtividadesBO().GetListLocalDeFaturamentoPorIDFrequenciaDeAtividadesDoParceiroAsync(atividade.IDFrequenciaDeAtividadesDoParceiro);
                foreach (var local in locais)
                {
                    local.IDFREQUENCIADEATIVIDADES = frequenciaDeAtividades.IDFrequenciaDeAtividades;
                    local.IDPARCEIRO = frequenciaDeAtividades.IDParceiro;
                    local.IDFREQUENCIADEATIVIDADESDOPARCEIRO = atividade.IDFrequenciaDeAtividadesDoParceiro;
                    local.ATIVIDADE = atividade.Atividade;
                    local.MODULO = atividade.Modulo;
                    local.DIASPARARECORRENCIA = atividade.Diaspararecorrencia;
                    lista.Add(local);
                }
            }
            return lista;
        }

        private void ovLV_Listagem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var item = e.Parent.GetItemAtPosition(e.Position).Cast<ContainerBuscaFrequenciaDeAtividades>();
            FrequenciaDeAtiviadesController.FrequenciaDeAtividades = frequenciaDeAtividades;
            FrequenciaDeAtividadesDoParceiroController.FrequenciaDeAtividadesDoParceiro = atividadesDoParceiro.Find(a => a.IDFrequenciaDeAtividadesDoParceiro == item.IDFREQUENCIADEATIVIDADESDOPARCEIRO);
            AbreLocalFaturamento(item.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO ?? -1);
        }

        private void AbreLocalFaturamento(long IDFrequenciaDeAtividadesLocalFaturamentoProduto)
        {
            Intent intent = new Intent(this, typeof(FrequenciaDeAtividadesLocalFaturamentoActivity));
            intent.PutExtra("IDFrequenciaDeAtividadesLocalFaturamentoProduto", IDFrequenciaDeAtividadesLocalFaturamentoProduto);
            StartActivityForResult(intent, 0);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // The detail screens may have stored the frequency, an activity or a location, so
            // the partner's records are read again.
            if (parceiroSelecionado != null)
            {
                CarregaFrequenciaDoParceiro();
                PreencheTela();
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
