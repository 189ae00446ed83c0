/*
 * Lists the ServicoAtendimento records of an atendimento and lets the user open one for editing or
 * add a new one, in one of two modes chosen by the IDFluxoDeAtividadeAcompanhamento extra. With no
 * flow (-1), the list comes from RegraAtendimento.atendimento.listServicoAtendimento, which is
 * loaded from ServicoAtendimentoRepository when it is null. With a flow, it is fetched by the
 * flow's IDSafra and IDPropriedade into the static ListServicoFluxo. OnCreate reads the extras,
 * decides whether the screen is read-only, may jump straight to the edit screen, and then fills
 * the list, which every return from a child screen refills. Statics share state with other
 * screens: ServicoAtendimentoActivity.FluxoDeAtividadeAcompanhamento, _servicosAgenda and
 * ListServicoFluxo.
 */
namespace com.pelnedex.crm.activities.servicoatendimento
{
    using Android.App;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using CRM.Entidades.entidades;
    using CRM.Entidades.enums;
    using CRM.Regras.regras;
    using global::Android.Content;
    using global::com.pelnedex.crm.arquitetura.cm.geral;
    using global::com.pelnedex.crm.arquitetura.repository.parceiro;
    using global::com.pelnedex.crm.domain.atendimento;
    using global::com.pelnedex.crm.domain.propriedade;
    using global::com.pelnedex.crm.domain.servicoatendimento;
    using global::com.pelnedex.crm.utils;
    using System.Linq;
    using System;
    using global::com.pelnedex.crm.adapters.servicoatendimento;
    using global::com.pelnedex.crm.arquitetura.regras.atendimento;
    using arquitetura.cm.geral;
    using System.Collections.Generic;
    using global::com.pelnedex.crm.arquitetura.repository.servicoatendimento;

    /// <summary>
    /// Because orientation and screen-layout changes are declared as handled here, rotating the
    /// device keeps this instance, so OnCreate does not run again and the fields read from the
    /// Intent are kept.
    /// </summary>
    [Activity(Label = "InserirServicoAtendimentoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenLayout)]
    public class InserirServicoAtendimentoActivity : CRMActivity
    {
        #region Atributos Nomenclatura
        /// <summary>
        /// Re-read on every access, so the partner wording used in messages follows the current
        /// MobileContext setting, with the singular resource string as the default.
        /// </summary>
        private string nomenclaturaParceiro { get { return MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.ParceiroNomenclaturaSingular)); } }
        #endregion

        #region Atributos Componentes

        /// <summary>
        /// Both view properties call FindViewById on each access, so they resolve only after
        /// SetContentView in OnCreate has run.
        /// </summary>
        ListView ovLV_Servicos { get { return FindViewById<ListView>(Resource.Id.ov_serv_atend_list_servicos); } }
        LinearLayout ovEmptyMessage { get { return FindViewById<LinearLayout>(Resource.Id.ov_serv_atend_include_ll_empty_message); } }

        #endregion

        #region Atributos

        private ServicoAtendimentoRepository servicoDao = ServicoAtendimentoRepository.Instance;
        private long? idParceiro;
        private Nullable<long> IDLead;
        private Nullable<long> idAtendimento;
        private string parceiro_nome;
        private Nullable<long> idTipoAtendimento;
        private Nullable<long> IDServico;
        private bool isAtendimentoProdutor = false;
        public static bool _servicosAgenda = false;
        /// <summary>
        /// The field initializer runs when the instance is constructed, so it reads the static
        /// RegraAtendimento.atendimento as it stands before OnCreate; OnCreate can later make the
        /// screen read-only.
        /// </summary>
        private bool SomenteLeitura = !RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        private long IDFluxoDeAtividadeAcompanhamento = -1;
        private long? IDFluxoDeAtividadeEtapa;
        private long? IDPlantio;
        private FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento = null;


        #endregion

        /// <summary>
        /// The base layout given here is replaced in OnCreate by ov_ac_serv_atend_inserir.
        /// </summary>
        public InserirServicoAtendimentoActivity()
            : base(Resource.Layout.activity_geral_sem_toolbar)
        {

        }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When FechandoActivity reports true, setup stops before any view or extra is touched.
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.ov_ac_serv_atend_inserir);

            ovLV_Servicos.ItemClick += ovLV_Servicos_ItemClick;

            // String extras are parsed with Convert.ToInt64, which throws if an extra is present
            // but not numeric; absent or empty extras leave the field null.
            if (!Intent.GetStringExtra("idParceiro").IsNullOrEmpty())
                idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

            if (!Intent.GetStringExtra("IDLead").IsNullOrEmpty())
                IDLead = Convert.ToInt64(Intent.GetStringExtra("IDLead"));

            if (!Intent.GetStringExtra("idAtendimento").IsNullOrEmpty())
                idAtendimento = Convert.ToInt64(Intent.GetStringExtra("idAtendimento"));

            if (!Intent.GetStringExtra("parceiro_nome").IsNullOrEmpty())
                parceiro_nome = Intent.GetStringExtra("parceiro_nome");

            if (!Intent.GetStringExtra("idTipoAtendimento").IsNullOrEmpty())
                idTipoAtendimento = Convert.ToInt64(Intent.GetStringExtra("idTipoAtendimento"));

            if (!Intent.GetStringExtra("IDServico").IsNullOrEmpty())
                IDServico = Convert.ToInt64(Intent.GetStringExtra("IDServico"));

            // Long extras use -1 as the absent marker; IDFluxoDeAtividadeEtapa keeps -1 as a
            // value, while IDPlantio turns -1 into null.
            IDFluxoDeAtividadeAcompanhamento = Intent.GetLongExtra("IDFluxoDeAtividadeAcompanhamento", -1);
            IDFluxoDeAtividadeEtapa = Intent.GetLongExtra("IDFluxoDeAtividadeEtapa", -1);
            IDPlantio = Intent.GetLongExtra("IDPlantio", -1);
            if (IDPlantio == -1)
                IDPlantio = null;

            // In flow mode, the partner id may also arrive as a long extra under the same key; if
            // it is missing there too, idParceiro becomes -1 rather than null.
            if (IDFluxoDeAtividadeAcompanhamento != -1 && !idParceiro.HasValue)
                idParceiro = Convert.ToInt64(Intent.GetLongExtra("idParceiro", -1));

            // A missing origem extra gives false, so the image checks in OnBackPressed are
            // skipped.
            isAtendimentoProdutor = "ATD_PROD".Equals(Intent.GetStringExtra("origem"));

            /*verifica se algum serviço foi finalizado e necessita ser restringida a inserção de serviços - acionado na activity ter sido encerraddo*/
            if (IDServico.HasValue && !SomenteLeitura)
            {
                // The flow is looked up only when a service id was given and the screen is still
                // editable; a flow in the Encerrado situation makes the screen read-only.
                FluxoDeAtividadeAcompanhamento = RecuperaFluxoDeAtividadeAcompanhamento(IDFluxoDeAtividadeAcompanhamento, new FluxoDeAtividadeAcompanhamentoAtividade() { Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Servico, IDChave = IDServico.Value });
                if (FluxoDeAtividadeAcompanhamento != null)
                    SomenteLeitura = FluxoDeAtividadeAcompanhamento?.Situacao == FluxoDeAtividadeAcompanhamentoSituacao.Encerrado;
            }

            // For a new atendimento under AgendaAcaoCorretiva, the edit screen opens at once on
            // the first in-memory service; OnCreate continues afterwards, and OnActivityResult
            // finishes this screen when that flag is set.
            if (RegraAtendimento.AgendaAcaoCorretiva && RegraAtendimento.atendimento.novo)
            {
                Intent intent = new Intent(this, typeof(EditarServicoAtendimentoActivity));
                intent.PutExtra("idParceiro", idParceiro.ToString());
                if (IDLead.HasValue)
                    intent.PutExtra("idLead", IDLead.ToString());
                if (IDFluxoDeAtividadeAcompanhamento == -1)
                    intent.PutExtra("idAtendimento", idAtendimento.Value.ToString());
                intent.PutExtra("idServicoAtendimento", RegraAtendimento.atendimento.listServicoAtendimento.First().idServicoAtendimento.ToString());
                intent.PutExtra("EmFluxo", IDFluxoDeAtividadeAcompanhamento == -1 ? false : true);
                DroidUtils.AbreActivity(intent, 0);
            }

            // OnCreate is async void, so the activity is already shown when this await resumes; by
            // then the options menu may already be built.
            var listaPedidoServicoAtendimento = await new PVPedidoServicoAtendimentoBO().GetPedidosGeradosByIDAtendimento(idAtendimento ?? -1);

            if (listaPedidoServicoAtendimento.Count > 0)
            {
                // Any order generated from this atendimento locks the list, and
                // InvalidateOptionsMenu rebuilds the menu so that menu_addNew is hidden.
                SomenteLeitura = true;
                InvalidateOptionsMenu();
            }

            // _servicosAgenda is a static flag set outside this class; OnDestroy resets it so the
            // next instance does not open the new-service screen on its own.
            if (_servicosAgenda)
                NovoServico();

            preencheListServicos();
        }

        private void NovoServico()
        {
            var parceiroRepository = ParceiroRepository.Instance;
            // Outside a lead, a new service is allowed only if findParceirosDoUsuario returns at
            // least one record for this partner; otherwise a message is shown and nothing opens.
            if (!IDLead.HasValue && parceiroRepository.findParceirosDoUsuario(idParceiro, null, true).Count == 0)
            {
                DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.msg_parceiroNaoPossuiResponsavelPorSugestao), nomenclaturaParceiro));
                return;
            }

            // Chama a tela de Novo Serviço Atendimento
            Intent intent = new Intent(this, typeof(ServicoAtendimentoActivity));
            intent.PutExtra("idParceiro", idParceiro.ToString());
            if (idAtendimento.HasValue)
                intent.PutExtra("idAtendimento", idAtendimento.Value.ToString());
            intent.PutExtra("parceiro_nome", parceiro_nome);
            intent.PutExtra("idTipoAtendimento", idTipoAtendimento.ToString());
            intent.PutExtra("IDFluxoDeAtividadeAcompanhamento", IDFluxoDeAtividadeAcompanhamento);
            // The flow ids are always forwarded, with -1 standing for no value, so the child
            // screen can tell flow mode from atendimento mode.
            intent.PutExtra("IDFluxoDeAtividadeEtapa", IDFluxoDeAtividadeEtapa ?? -1);

            // The check uses the incoming Intent string rather than the parsed IDServico field.
            if (!Intent.GetStringExtra("IDServico").IsNullOrEmpty())
            {
                intent.PutExtra("IDServico", IDServico.ToString());
            }

            // Request code 0; OnActivityResult does not branch on the code, so new and edited
            // services are handled alike.
            this.StartActivityForResult(intent, 0);
        }

        private void ovLV_Servicos_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ServicoAtendimento servicoSelecionado = e.Parent.GetItemAtPosition(e.Position).Cast<ServicoAtendimento>();

            // Chama a tela editar serviço atendimento.
            Intent intent = new Intent(this, typeof(EditarServicoAtendimentoActivity));
            intent.PutExtra("idParceiro", idParceiro.ToString());
            // idAtendimento.Value is read only outside flow mode, where the list itself needs an
            // atendimento id.
            if (IDFluxoDeAtividadeAcompanhamento == -1)
                intent.PutExtra("idAtendimento", idAtendimento.Value.ToString());
            if (IDLead.HasValue)
                intent.PutExtra("idLead", IDLead.Value.ToString());
            intent.PutExtra("idServicoAtendimento", servicoSelecionado.idServicoAtendimento.ToString());
            intent.PutExtra("EmFluxo", IDFluxoDeAtividadeAcompanhamento == -1 ? false : true);
            intent.PutExtra("VinculoPVPedido", servicoSelecionado.Pedido);
            // Request code 3 for edits; EmFluxo and VinculoPVPedido let the edit screen know the
            // mode and the order linked to the chosen service.
            this.StartActivityForResult(intent, 3);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.ov_menu_list_addNew, menu);

            // Of the shared list menu, only menu_addNew can appear, and only while SomenteLeitura
            // is false.
            menu.FindItem(Resource.Id.menu_filter).SetVisible(false);
            menu.FindItem(Resource.Id.menu_addNew).SetVisible(!SomenteLeitura);
            menu.FindItem(Resource.Id.menu_add).SetVisible(false);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_addNew:
                    NovoServico();
                    break;
                default:
                    return base.OnOptionsItemSelected(item);
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Replaced on each flow-mode fill, so it always holds the last list fetched by IDSafra and
        /// IDPropriedade.
        /// </summary>
        public static List<ServicoAtendimento> ListServicoFluxo = new List<ServicoAtendimento>();

        private void preencheListServicos()
        {
            ServicoAtendimentoListViewAdapter adapter;
            if (IDFluxoDeAtividadeAcompanhamento == -1)
            {
                // Clearing the static flow stops a flow left by an earlier flow-mode listing from
                // reaching ServicoAtendimentoActivity.
                ServicoAtendimentoActivity.FluxoDeAtividadeAcompanhamento = null;
                if (RegraAtendimento.atendimento.listServicoAtendimento == null)
                    RegraAtendimento.atendimento.listServicoAtendimento = servicoDao.findServicoAtendimento(idAtendimento.Value, true);

                // Records flagged excluido stay in the in-memory list but are filtered out of the
                // display.
                adapter = new ServicoAtendimentoListViewAdapter(this, RegraAtendimento.atendimento.listServicoAtendimento.Where(s => !s.excluido).ToList(), false);
            }
            else
            {
                ServicoAtendimentoActivity.FluxoDeAtividadeAcompanhamento = new FluxoDeAtividadeAcompanhamentoBO().Get(IDFluxoDeAtividadeAcompanhamento);
                // Both .Value reads require the fetched flow to carry IDSafra and IDPropriedade.
                long idSafra = ServicoAtendimentoActivity.FluxoDeAtividadeAcompanhamento.IDSafra.Value;
                long idPropriedade = ServicoAtendimentoActivity.FluxoDeAtividadeAcompanhamento.IDPropriedade.Value;

                ListServicoFluxo = servicoDao.GetServicoAtendimentoPorSafraPropriedade(idSafra, idPropriedade);
                adapter = new ServicoAtendimentoListViewAdapter(this, ListServicoFluxo.Where(s => !s.excluido).ToList(), true);
            }

            // The adapter is cleared first; when the filtered list is empty, the ListView keeps no
            // adapter and the empty-message layout is shown instead.
            ovLV_Servicos.Adapter = null;
            if (adapter.Count != 0)
            {
                ovLV_Servicos.Adapter = adapter;
                ovEmptyMessage.Visibility = ViewStates.Gone;
            }
            else ovEmptyMessage.Visibility = ViewStates.Visible;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Finish is only queued here, so the rest of this method still runs.
            if (RegraAtendimento.AgendaAcaoCorretiva)
                Finish();

            if (data != null)
            {
                if (data.GetLongExtra("IDServicoAtendimento", -1) != -1)
                {

                    if (new ConfiguracoesBO().GetConfiguracaoBool(DCConfiguracao.SERVICO_EXIBIR_ABA_PRODUTOS_CADASTRO_SERVICO, "1"))
                    {
                        long idServicoAtendimento = data.GetLongExtra("IDServicoAtendimento", -1);

                        // The id comes from the child's result; an entry is swapped only if it
                        // exists and is neither novo nor alterado, meaning it matches what is
                        // stored.
                        ServicoAtendimento servicoSalvoComProdutos = RegraAtendimento.atendimento.listServicoAtendimento.FirstOrDefault(x => x.idServicoAtendimento == idServicoAtendimento);
                        if (servicoSalvoComProdutos != null && !servicoSalvoComProdutos.novo && !servicoSalvoComProdutos.alterado)
                        {
                            ServicoAtendimento servicoSalvoSemProdutos = servicoDao.findServicoAtendimento(idAtendimento.Value, true, idServicoAtendimento).FirstOrDefault();
                            // Remove followed by Add replaces the entry with the repository copy
                            // but moves it to the end of the list; with three services and the
                            // first one swapped, the order becomes 2, 3, 1.
                            RegraAtendimento.atendimento.listServicoAtendimento.Remove(servicoSalvoComProdutos);
                            RegraAtendimento.atendimento.listServicoAtendimento.Add(servicoSalvoSemProdutos);
                        }
                    }
                }
            }
            // The list is refilled after every result, including a cancelled one with null data.
            preencheListServicos();

            base.OnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _servicosAgenda = false;
        }

        public override void OnBackPressed()
        {
            if (isAtendimentoProdutor)
            {
                // The first tuple item flags an error and the second carries its message.
                var temErroImagem = RegraAtendimento.ValidaTamanhoObservacaoServicoEImagem(idAtendimento.Value);
                if (!RegraAtendimento.ValidaImagens() || temErroImagem.Item1)
                {
                    // An error from the tuple wins; otherwise the failure comes from
                    // ValidaImagens, and a fixed text about required images is shown while the
                    // screen stays open.
                    DCUtils.MostraMensagem(string.Empty, temErroImagem.Item1 ? temErroImagem.Item2 : "Existe(m) imagen(s) obrigatória(s) não informada(s).");
                    return;
                }
            }

            base.OnBackPressed();

            SetResult(Result.Canceled);
        }
    }
}
