/*
 * Lets the user filter visit requests by partner and date range, list them, and act on them.
 * PreencheTela runs the query and rebuilds the list. It reads parceiroSelecionado, which the
 * partner picker sets. OnItemClick ticks rows into SolicitacoesDeVisitaSelecionados, and the
 * refuse menu item sends those ids to the refusal screen. A long press opens a dialog that leads
 * to the detail screen or the agenda. Each child screen is started with request code 0, and on
 * return OnActivityResult reruns the query, so the list reflects whatever the child changed.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.adapters.solicitacaovisita;
using com.pelnedex.crm.activities.agenda;
using Android.Widget;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Android.Views;
using Android.Content;
using CRM.DAO;
using com.pelnedex.crm.arquitetura.repository.configuracao;

namespace com.pelnedex.crm.activities.solicitacaovisita
{
    [Activity(Label = "ConsultaSolicitacaoVisitaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaSolicitacaoVisitaActivity : CRMActivity, AdapterView.IOnItemClickListener, AdapterView.IOnItemLongClickListener
    {
        #region Propriedades
        /// <summary>
        /// Not read by the code below; the rows shown come from the adapter built in PreencheTela.
        /// </summary>
        private List<SolicitacaoDeVisita> listSolicitacaoDeVisita = new List<SolicitacaoDeVisita>();

        /// <summary>
        /// Partner filter passed to ConsultaVisita, recomputed on each PreencheTela: the chosen
        /// partner's id, or -1 when no partner is picked.
        /// </summary>
        long IDParceiro = -1;

        /// <summary>
        /// Rows the user has ticked. OnItemClick fills it and VerificarRegistroParaRecusar and the
        /// refuse menu item read it; nothing here clears it when the list is reloaded.
        /// </summary>
        List<SolicitacaoDeVisita> SolicitacoesDeVisitaSelecionados = new List<SolicitacaoDeVisita>();

        /// <summary>
        /// Request under the latest long press; the dialog's confirm handler reads it after the
        /// dialog closes.
        /// </summary>
        private SolicitacaoDeVisita _solicitacaoDeVisita = null;

        /// <summary>
        /// Each read builds a new business object instance; no instance is kept between calls.
        /// </summary>
        private static SolicitacaoDeVisitaBO solicitacaoDeVisitaBO
        {
            get
            {
                return new SolicitacaoDeVisitaBO();
            }
        }

        /// <summary>
        /// Set by the partner popup and cleared by its clear handler; PreencheTela turns it into
        /// IDParceiro.
        /// </summary>
        private Parceiro parceiroSelecionado { get; set; }

        private SolicitacaoDeVisita solicitacaoDeVisitaSelecionando { get; set; }

        private string listServicosSelecionados = "";

        private List<Parceiro> parceList = new List<Parceiro>();

        private ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance; //Acessando o DataRepository responsável pelo acesso ao banco de dados

        /// <summary>
        /// Passes the produtor resource string to getNomenclaturaProdutor and is evaluated again on
        /// every read; the result is used both as the field label and the popup title.
        /// </summary>
        private string nomenclaturaParceiro
        {
            get
            {
                return MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.produtor));
            }
        }

        #endregion

        #region ViewElements

        /// <summary>
        /// These view properties call FindViewById on every access, so they only return views after
        /// SetContentView has run in OnCreate.
        /// </summary>
        private CustomFormEditText ovTXT_Parceiro => FindViewById<CustomFormEditText>(Resource.Id.parceiro_txt_Parceiro);

        private CustomFormEditText ovTXT_DataTerminio => FindViewById<CustomFormEditText>(Resource.Id.parceiro_txt_DataTerminio);
        private CustomFormEditText ovTXT_DataInicio => FindViewById<CustomFormEditText>(Resource.Id.parceiro_txt_DataInicio);
        private Button ovBTN_Consultar => FindViewById<Button>(Resource.Id.parceiro_btn_Consultar);
        private ListView ovLV_Visita => FindViewById<ListView>(Resource.Id.servico_lv);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.layoutEmpty);
        private TextView ovLBL_Parceiro => FindViewById<TextView>(Resource.Id.parceiro_lbl_Parceiro);

        private TableLayout formulario => FindViewById<TableLayout>(Resource.Id.tableInputs);
        #endregion

        public ConsultaSolicitacaoVisitaActivity() : base(Resource.String.menu_consulta_visita, "", true) { }
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // When FechandoActivity reports true, the method leaves before the layout is set,
                // so no handlers are wired and no view property may be touched.
                if (FechandoActivity()) return;

                SetContentView(Resource.Layout.activity_consllta_solicitacao_visita);

                Title = Start.currentActivity.GetString(Resource.String.menu_consulta_visita);
                solicitacaoDeVisitaSelecionando = null;

                // Tapping the partner field opens the searchable picker instead of taking typed
                // text.
                ovTXT_Parceiro.Click += ovTXT_Parceiro_Click;
                ovBTN_Consultar.Click += ovBTN_Consultar_Click;
                ovLV_Visita.ItemClick += Consulta_Visita_LV_ItemClick;
                // The activity itself handles both item clicks and long presses; see OnItemClick
                // and OnItemLongClick.
                ovLV_Visita.OnItemLongClickListener = this;
                ovLV_Visita.OnItemClickListener = this;

                // Preenche os elementos da tela
                FormElements = el.ItensMenu(formulario, false, false, false);
                // FormElements must be prepared here before ValidarCamposConsulta can validate
                // them on the first search.
                fv.PrepareValidation(FormElements);

                ovLBL_Parceiro.Text = string.Format(nomenclaturaParceiro);
            }
            catch (Exception ex)
            {
                // Any failure during setup is reported and shown as a message instead of ending
                // the screen.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(String.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }
        }

        private void PreencheTela()
        {
            // Also called from OnActivityResult without validation, so either date may come back
            // null and is passed to the query as such.
            DateTime? dataInicio = DCExtension.ParseDateTime(ovTXT_DataInicio.Text);
            DateTime? dataTermino = DCExtension.ParseDateTime(ovTXT_DataTerminio.Text);
            long IDProfissional = Contexto.Instance.IDUsuario;

            if (parceiroSelecionado != null)
            {
                IDParceiro = parceiroSelecionado.IDParceiro;
            }
            else
            {
                IDParceiro = -1;
            }

            // Queries the logged-in user's requests with the partner and date filters.
            List<SolicitacaoDeVisita> ListaVisita = new SolicitacaoDeVisitaBO().ConsultaVisita(IDProfissional, IDParceiro, dataInicio, dataTermino).ToList();

            // The start-of-work setting is read once per reload and applied to every row in the
            // loop below.
            var horarioInicioTrabalho = configuracaoDAO.GetConfiguracao(DCConfiguracao.HORARIO_INICIO_TRABALHO).valor.ToString();


            // Each request date is rebuilt as its first ten characters plus the configured
            // start-of-work time. The date is printed as yyyy-MM-dd whatever the current culture,
            // so the first ten characters always hold the whole date. A date of
            // 2024-03-05 with a start time of 08:00 becomes 2024-03-05 08:00.
            foreach (SolicitacaoDeVisita obj in ListaVisita)
            {
                var data = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd}", obj.DataSolicitacao);
                data = data.Substring(0, 10);
                obj.DataSolicitacao = Convert.ToDateTime(data + " " + horarioInicioTrabalho, CultureInfo.InvariantCulture);
            }

            // A new adapter replaces the old one on every reload, so tick marks on screen start
            // fresh while SolicitacoesDeVisitaSelecionados keeps its entries.
            ovLV_Visita.Adapter = new SolicitacaoDeVisitaAdapter(this, ListaVisita);

            // The empty-state layout is shown only when the query returned no rows.
            if (ovLV_Visita.Adapter.Count > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
            }
            else
            {
                ovEmpty.Visibility = ViewStates.Visible;
            }
            ovEmpty.Enabled = true;
            ovLV_Visita.Enabled = true;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Reloads for any request code and any result, including a cancelled child, then
            // forgets the last tapped row.
            PreencheTela();
            solicitacaoDeVisitaSelecionando = null;
            base.OnActivityResult(requestCode, resultCode, data);
        }

        private async void ovTXT_Parceiro_Click(object sender, EventArgs e)
        {
            // Loads up to 10 partners for an empty name before the popup opens; the same limit
            // applies to later searches.
            List<Parceiro> ListAll = await DroidUtils.EditText(() =>
            {
                return new BuscaParceiroBO().SeletorParceiro(String.Empty, 10).ReturnListParceiro;
            }, sender);

            parceList = ListAll;

            // Picking a row stores the partner and shows its name. The search callback queries
            // again by the typed name. The clear callback nulls the partner, so the next query
            // runs with IDParceiro -1.
            abreSeletorPopupLimitado(nomenclaturaParceiro, parceList, (View)sender,
                   (s1, e1) => { parceiroSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<Parceiro>(); ovTXT_Parceiro.Text = parceiroSelecionado.nome; },
                   (nome) => { return new BuscaParceiroBO().SeletorParceiro(nome, 10).ReturnListParceiro; },
                   null, (ev, ar) => { parceiroSelecionado = null; },
                   null, true);
        }
        
        private bool ConsultarRegistros()
        {
            if (!ValidarCamposConsulta()) return false;

            // Both parsed dates are read with .Value, so this relies on validation having left
            // both fields parseable. A start date later than the end date stops here with a
            // message and no query.
            if (DCExtension.ParseDateTime(ovTXT_DataInicio.Text).Value > DCExtension.ParseDateTime(ovTXT_DataTerminio.Text).Value)
            {
                DCUtils.MostraMensagem(String.Empty, Resource.String.data_inicio_mais_antiga_que_final, DCMessagePosition.Bottom);
                return false;
            }
            try
            {
                // Query errors are shown as a message and reported as a failed search rather than
                // thrown.
                PreencheTela();

                return true;
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
                return false;
            }
        }

        /// <summary>
        /// Passing false skips validation and always succeeds.
        /// </summary>
        private bool ValidarCamposConsulta(bool validar = true)
        {
            // Caso o usuario nao queira passar pela validação dos campos    
            if(validar && 
                !fv.Validate(FormElements)) return false;
            return true;
        }

        private void ovBTN_Consultar_Click(object sender, EventArgs e)
        {
            if (ConsultarRegistros())
            {
                // Marks the result as OK after a successful search but keeps the screen open.
                SetResult(Android.App.Result.Ok);
            }
        }


        void Consulta_Visita_LV_ItemClick(object sender, ListView.ItemClickEventArgs e)
        {            
            // Remembers the tapped row; OnActivityResult clears it again.
            solicitacaoDeVisitaSelecionando = e.Parent.GetItemAtPosition(e.Position).Cast<SolicitacaoDeVisita>();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {

            if (FechandoActivity()) return false;
            //Inflate our modelMenu from the resources into the toolbar
            MenuInflater.Inflate(Resource.Menu.modelo_menu, menu);
            // Of the inflated menu's items, only the refuse item is explicitly made visible here.
            menu.FindItem(Resource.Id.modelo_menu_recusar).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.modelo_menu_recusar)
            {
                // Reaches the join only with a non-empty selection and no scheduled request in it.
                if (VerificarRegistroParaRecusar())
                {
                    string ids = null;
                    // count tracks the 1-based position so only the last id goes without a
                    // trailing comma: ids 4, 7 and 9 become "4,7,9".
                    var Itens = SolicitacoesDeVisitaSelecionados.Count();
                    int count = 1;

                    foreach (SolicitacaoDeVisita obj in SolicitacoesDeVisitaSelecionados)
                    {
                        if (Itens != count)
                        {
                            ids = ids + obj.IDSolicitacaoDeVisita.ToString() + ",";
                        }
                        else
                        {
                            ids = ids + obj.IDSolicitacaoDeVisita.ToString();
                        }
                        count++;
                    }

                    // On return, OnActivityResult reloads the list so refused requests show their
                    // new state.
                    Intent intent = new Intent(this, typeof(SolicitacaoVisitaRecusarActivity));
                    intent.PutExtra("IDS", ids);
                    StartActivityForResult(intent, 0);
                }
            }
            // The base handler runs for every item, including the refuse item.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Returns false with a message when nothing is selected. It also returns false as soon as
        /// any selected request has a DataAgendada; the loop stops at the first one, so only one
        /// message is shown. Otherwise it returns true.
        /// </summary>
        public bool VerificarRegistroParaRecusar()
        {
            bool validar = false;

            if (SolicitacoesDeVisitaSelecionados.Count == 0)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.nenhuma_visita_selecionada), DCMessagePosition.Bottom);

                return false;
            }

            foreach (SolicitacaoDeVisita obj in SolicitacoesDeVisitaSelecionados)
            {
                if (obj.DataAgendada != null)
                {
                    validar = true;
                    DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.visita_agendada_selecionada), DCMessagePosition.Bottom);
                    break;
                }
            }

            if (validar == true)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool OnItemLongClick(AdapterView parent, View view, int position, long id)
        {
            // Stored in a field so the confirm handler can read it after the dialog closes.
            _solicitacaoDeVisita = parent.GetItemAtPosition(position).Cast<SolicitacaoDeVisita>();

            EventHandler<Android.Content.DialogClickEventArgs> eventOK = ((sender, args) =>
            {
                // The radio buttons live in the dialog's custom view, so they are found through
                // the dialog passed as sender.
                var checkDetalhar = ((AlertDialog)sender).FindViewById<RadioButton>(Resource.Id.item_Detalhar);
                var checkAgendar = ((AlertDialog)sender).FindViewById<RadioButton>(Resource.Id.item_Agendar);

                // Detail and schedule are checked independently; the detail screen receives the id
                // as the string extra "ID".
                if (checkDetalhar.Checked)
                {
                    if (_solicitacaoDeVisita == null)
                    {
                        DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.nenhum_atividade_selecionado), DCMessagePosition.Bottom);
                    }
                    else
                    {
                        Intent intent = new Intent(this, typeof(SolicitacaoVisitaConsultaActivity));
                        intent.PutExtra("ID", _solicitacaoDeVisita.IDSolicitacaoDeVisita.ToString());
                        StartActivityForResult(intent, 0);
                    }
                }
                if (checkAgendar.Checked)
                {
                    if (_solicitacaoDeVisita == null)
                    {
                        DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.nenhum_atividade_selecionado), DCMessagePosition.Bottom); return;
                    }
                    else if (_solicitacaoDeVisita.DataAgendada != null)
                    {
                        DCUtils.MostraMensagem(String.Empty, GetString(Resource.String.visita_ja_agendada), DCMessagePosition.Bottom); return;
                    }
                    else
                    {
                        Intent intent = new Intent(this, typeof(AgendaActivity));
                        intent.PutExtra("IDSolicitacaoDeVisita", _solicitacaoDeVisita.IDSolicitacaoDeVisita.ToString());
                        StartActivityForResult(intent, 0);
                    }
                }
            });

            EventHandler<Android.Content.DialogClickEventArgs> eventCancela = null;

            // The message formats the request object itself into the resource string, so the text
            // shown is that object's ToString. With no cancel handler, the cancel button only
            // closes the dialog; the two false flags make the dialog non-cancelable and hide the
            // neutral button.
            abreConfirmacaoCustom(GetString(Resource.String.solicitacao_visita_title), string.Format(GetString(Resource.String.alerta_registro_get_value_new_line), _solicitacaoDeVisita), eventOK, eventCancela, false, false);

            // Returning true consumes the long press, so the same press does not also count as an
            // item click.
            return true;
        }

        public void abreConfirmacaoCustom(string Title, string Mensagem, EventHandler<Android.Content.DialogClickEventArgs> eventoOK, EventHandler<Android.Content.DialogClickEventArgs> eventoCancela, bool permitirFechar = false, bool exibirCancelar = false)
        {
            // The builder is tied to Start.currentActivity, but the custom view is inflated from
            // this activity's LayoutInflater.
            AlertDialog.Builder alertBuilder = new AlertDialog.Builder(Start.currentActivity);
            alertBuilder.SetCancelable(permitirFechar);
            alertBuilder.SetTitle(Title);
            alertBuilder.SetMessage(Mensagem);
            using (View view = this.LayoutInflater.Inflate(Resource.Layout.dialog_opcoes_tarefa, null))
            {
                alertBuilder.SetView(view);
                // With neither handler given, the dialog offers only an OK button that closes it.
                if (eventoOK == null && eventoCancela == null)
                {
                    alertBuilder.SetPositiveButton(Resource.String.ok, (EventHandler<DialogClickEventArgs>)((sender, args) =>
                    {
                        ((Android.App.Dialog)sender).Dismiss();
                        alertBuilder = null;
                    }));
                }
                else
                {

                    if (exibirCancelar)
                    {
                        alertBuilder.SetNeutralButton(Resource.String.cancelar, (EventHandler<DialogClickEventArgs>)((sender, args) =>
                        {
                            ((Android.App.Dialog)sender).Dismiss();
                            alertBuilder = null;
                        }));
                    }
                    // The built-in handler is combined with eventoOK by delegate +, so it disables
                    // the negative button and dismisses the dialog before the caller's handler
                    // runs. A null eventoOK leaves only the built-in part.
                    alertBuilder.SetPositiveButton(Resource.String.item_confirmar, (EventHandler<DialogClickEventArgs>)((sender, args) =>
                    {
                        ((Android.App.AlertDialog)sender).GetButton((int)DialogButtonType.Negative).Enabled = false;
                        ((Android.App.Dialog)sender).Dismiss();
                        alertBuilder = null;
                    }) + eventoOK);

                    // Mirrors the confirm button: it disables the positive button, dismisses the
                    // dialog, then runs eventoCancela if one was given.
                    alertBuilder.SetNegativeButton(Resource.String.cancelar, (EventHandler<DialogClickEventArgs>)((sender, args) =>
                    {
                        ((Android.App.AlertDialog)sender).GetButton((int)DialogButtonType.Positive).Enabled = false;
                        ((Android.App.Dialog)sender).Dismiss();
                        alertBuilder = null;
                    }) + eventoCancela);
                }
                alertBuilder.Create().Show();
            }
        }

        /// <summary>
        /// Toggles the row's check box and mirrors its state in SolicitacoesDeVisitaSelecionados.
        /// The membership test and the removal both match by id, so an object from a reload is
        /// removed as well.
        /// </summary>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            SolicitacaoDeVisita solicitacaoDeVisita = parent.GetItemAtPosition(position).Cast<SolicitacaoDeVisita>();

            var check = view.FindViewById<CheckBox>(Resource.Id.item_check);

            check.Checked = !check.Checked;
            // Keeps the row object's check flag in step with the box on screen.
            solicitacaoDeVisita.check = check.Checked;

            if ((check.Checked == false) && (SolicitacoesDeVisitaSelecionados.Where(s => s.IDSolicitacaoDeVisita == solicitacaoDeVisita.IDSolicitacaoDeVisita).Count() > 0))
            {
                SolicitacoesDeVisitaSelecionados.RemoveAll(s => s.IDSolicitacaoDeVisita == solicitacaoDeVisita.IDSolicitacaoDeVisita);
            }
            else
            {
                SolicitacoesDeVisitaSelecionados.Add(solicitacaoDeVisita);
            }
        }


    }

    /// <summary>
    /// Declares nothing beyond a parameterless constructor.
    /// </summary>
    public class SolicitacaoVisitaActivity : CRMActivity
    {
        public SolicitacaoVisitaActivity() { }
    }
}
