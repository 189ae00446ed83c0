/*
 * Lists service records (atendimentos) for a date and, optionally, a chosen producer, and opens
 * the record screen when a row is tapped. Typing in the producer box starts a one-second timer;
 * when it fires, the lookup runs on the UI thread and fills the autocomplete with up to 100
 * matches once more than two characters are typed. Picking a producer, picking or clearing the
 * date, or emptying the producer box reloads the list through PreencheListAtendimentos. That
 * method queries through SelecionaRegistros and swaps in an endless adapter when more than 40 rows
 * come back. The fields idParceiro and IDLead carry the selection into both the queries and the
 * options menu.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.consultas;
using com.pelnedex.crm.adapters.atendimento;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.com.pelnedex.crm.activities.consultas;
using com.pelnedex.crm.contracts.atendimento;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using CRM.DAO;
using CRM.Regras.regras;
using System.Timers;
using Android.Text;

namespace com.pelnedex.crm.activities.atendimento
{
    /// <summary>
    /// Listing ScreenSize and Orientation means rotation is handled without recreating the
    /// activity, so OnCreate and the initial query do not rerun on rotation.
    /// </summary>
    [Android.App.Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation, Label = "ConsultaAtendimentoActivity")]
    public class ConsultaAtendimentoActivity : CRMActivity
    {
        /// <summary>
        /// Partner label taken from MobileContext, with the "produtor" resource as default; it is
        /// inserted into the menu warning messages.
        /// </summary>
        private string nomenclaturaParceiro
        {
            get
            {
                return MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.produtor));
            }
        }
        Parceiro parceiro;
        /// <summary>
        /// A null idParceiro means no producer filter. A non-null IDLead marks the selection as a
        /// lead, which blocks the financial summary and details menu items.
        /// </summary>
        Int64? idParceiro = null;
        Int64? IDLead = null;
        private IAtendimentoRepository atendDao = AtendimentoRepository.Instance;
        private List<Atendimento> listAtendimento = new List<Atendimento>();
        /// <summary>
        /// Delays the producer lookup until a second after typing starts, instead of querying on
        /// every keystroke.
        /// </summary>
        private System.Timers.Timer timerConsulta = new System.Timers.Timer();
        /// <summary>
        /// Arguments of the last query, as date, idParceiro and page offset; the endless adapter
        /// receives them to fetch further pages.
        /// </summary>
        private object[] parametros;

        public ConsultaAtendimentoActivity()
            : base(Resource.String.consulta_atendimento, "",true)
        { }

        /// <summary>
        /// Each of these properties looks the view up again every time it is read.
        /// </summary>
        ListView ovLV_Atendimento { get { return FindViewById<ListView>(Resource.Id.LV_Atendimento); } }
        TextView ovLB_Produtor { get { return FindViewById<TextView>(Resource.Id.LB_Produtor); } }
        EditText ovTXT_Data { get { return FindViewById<EditText>(Resource.Id.TXT_Data); } }
        AutoCompleteTextView ovTXT_Produtor{ get { return FindViewById<AutoCompleteTextView>(Resource.Id.TXT_Produtor); } }
        
        LinearLayout ovEmptyMessage { get { return FindViewById<LinearLayout>(Resource.Id.emptyMessage); } }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Stops before the layout is set when the activity is already closing.
            if (FechandoActivity()) return;
             
            SetContentView(Resource.Layout.activity_consultaatendimento);
                    
            init();

            ovTXT_Produtor.Enabled = true;
            ovTXT_Data.Enabled = true;

            #region eventos
            // The picker opens on the field's current date, or on today's date when the text does
            // not parse. Month is decremented because DatePickerDialog months are zero-based, so
            // March is passed as 2.
            ovTXT_Data.Click += (object sender, EventArgs e) =>
            {
                var dateDadatime = ((EditText)sender).Text.ParseDateTime();

                DateTime? data = dateDadatime != null ? (DateTime)dateDadatime : Contexto.Instance.DataHoraAtual;

                DatePickerDialog dataPicker = new DatePickerDialog(this, (picker, arg) =>
                {
                    // This callback only updates the local copy; the OK button reads the date
                    // straight from the picker.
                    data = arg.Date;
                }, ((DateTime)data).Year, (((DateTime)data).Month - 1), ((DateTime)data).Day);

                dataPicker.SetButton(GetString(Resource.String.Ok), (s1, s2) =>
                {
                    ovTXT_Data.Text = dataPicker.DatePicker.DateTime.ToShortDateString();
                    PreencheListAtendimentos();
                });

                // Clearing empties the field and reloads, so the next query is built from the
                // empty date text.
                dataPicker.SetButton2(GetString(Resource.String.DC_limparData), (s1, s2) =>
                {
                    ovTXT_Data.Text = "";
                    PreencheListAtendimentos();
                });
                dataPicker.Show();
            };

            ovTXT_Produtor.ItemClick += OvTXT_Produtor_ItemClick;

            ovTXT_Produtor.TextChanged += OvTXT_Produtor_TextChanged;

            ovLV_Atendimento.ItemClick += OvLV_Atendimento_ItemClick;
            
            timerConsulta.Interval = 1000; // Interval (in ms), so after 1000ms the functions gets invoked
            timerConsulta.Elapsed += TimerConsulta_Elapsed;
            #endregion
        }

        private void OvTXT_Produtor_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Stores the chosen item's partner and lead ids as the filter; if the cast yields
            // null, the previous filter stays and the list is still reloaded.
            var parceiroResult = e.Parent.GetItemAtPosition(e.Position).Cast<Parceiro>();
            if(parceiroResult != null)
            {
                idParceiro = parceiroResult.idParceiro;
                IDLead = parceiroResult.IDLead;
            }

            PreencheListAtendimentos();
        }

        int ultimaPosicao = 0;
        private void OvLV_Atendimento_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Remembered so that the list can scroll back to this row after it is reloaded on
            // return.
            ultimaPosicao = e.Position;
            var atendimentoResult = e.Parent.GetItemAtPosition(e.Position).Cast<Atendimento>();
            var intent = new Intent(this, typeof(AtendimentoActivity));
            intent.PutExtra("idAtendimento", atendimentoResult.idAtendimento.ToString());
            DroidUtils.AbreActivity(intent, 0);
        }

        private void OvTXT_Produtor_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // While the suggestion popup is open, text changes are ignored, so neither the filter
            // reset nor a new lookup is triggered.
            if (ovTXT_Produtor.IsPopupShowing) return;
                          
            // An empty box drops the producer and lead filter and reloads the unfiltered list.
            if (ovTXT_Produtor.Text.Trim().Length == 0)
            {
                idParceiro = null;
                IDLead = null;   
                PreencheListAtendimentos();
            }

            // Any non-blank text starts the timer and blank text stops it; the length rule for
            // actually querying lives in PreencheProdutor.
            if (((AutoCompleteTextView)sender).Text.Trim().Length >= 1)
            {
                timerConsulta.EndInit();
                timerConsulta.Start();
            }
            else
                timerConsulta.Stop();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.activity_consulta_atendimento, menu);

            // The financial summary item's visibility follows the PODE_INCLUIR_ATENDIMENTO
            // permission, and the producer details item follows PODE_VISUALIZAR_DETALHES_PRODUTOR.
            menu.FindItem(Resource.Id.resumoFinanceiro).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.PODE_INCLUIR_ATENDIMENTO));
            menu.FindItem(Resource.Id.detalhesDoProdutor).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.PODE_VISUALIZAR_DETALHES_PRODUTOR));
            menu.FindItem(Resource.Id.adicionarAtendimento).SetVisible(true);
            menu.FindItem(Resource.Id.menu_atendimento).SetVisible(false);
            menu.FindItem(Resource.Id.buscarAtendimento).SetVisible(false);
            menu.FindItem(Resource.Id.menu_retornarAgenda).SetVisible(false);

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Returns the configured value, or "0" when the setting is absent; "0" selects the
        /// simplified financial screen. The repository is queried twice when the value exists.
        /// </summary>
        public string GetConfiguracaoResumoFinanceiro()
        {
            if (new ConfiguracaoRepository().GetValorConfiguracao(DCConfiguracao.DETALHESPRODUTOR_RESUMOFINANCEIRO, null) == null)
                return "0";
            else
                return new ConfiguracaoRepository().GetValorConfiguracao(DCConfiguracao.DETALHESPRODUTOR_RESUMOFINANCEIRO, null);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent intent = null;
            // After the switch, the base handler is called for every item, including the handled
            // ones.
            switch (item.ItemId)
            {
                case Resource.Id.adicionarAtendimento:
                    intent = new Intent(this, typeof(AtendimentoActivity));
                    // The new record is pre-filled from the parceiro field when it is set, and
                    // adds IDLead only for a lead.
                    if (this.parceiro != null)
                    {
                        intent.PutExtra("idParceiro", this.parceiro.idParceiro.ToString());
                        if (this.parceiro.IDLead != null)
                        {
                            intent.PutExtra("IDLead", this.parceiro.IDLead.ToString());
                        }
                    }
                    this.StartActivityForResult(intent, 0);
                    break;
                case Resource.Id.resumoFinanceiro:
                    // Both the summary and the details need a selected producer that is not a
                    // lead; either failure shows a warning and opens nothing.
                    if (idParceiro == null)
                    {
                        DCUtils.MostraMensagem(Resource.String.TituloAtencao, GetString(Resource.String.informe_o_produtor, nomenclaturaParceiro), DCMessagePosition.Bottom);
                        break;
                    }
                    else if (IDLead != null)
                    {
                        DCUtils.MostraMensagem(Resource.String.TituloAtencao, GetString(Resource.String.resumo_indisponivel_lead, nomenclaturaParceiro), DCMessagePosition.Bottom);
                        break;
                    }
                    // Resumo Financeiro Simplificado
                    if (GetConfiguracaoResumoFinanceiro() == "0")
                    {
                        intent = new Intent(this, typeof(ResumoFinanceiroSimplificadoActivity));
                    }
                    else
                    {
                        intent = new Intent(this, typeof(ResumoFinanceiroActivity));                        
                    }

                    // idParceiro is non-null here because the null case already broke out above.
                    intent.PutExtra("idParceiro", idParceiro.Value.ToString());

                    this.StartActivityForResult(intent, 0);
                    break;
                case Resource.Id.detalhesDoProdutor:
                    if (idParceiro == null)
                    {
                        DCUtils.MostraMensagem(Resource.String.TituloAtencao, GetString(Resource.String.informe_o_produtor, nomenclaturaParceiro), DCMessagePosition.Bottom);
                        break;
                    }
                    else if (IDLead != null)
                    {
                        DCUtils.MostraMensagem(Resource.String.TituloAtencao, GetString(Resource.String.detalhes_indisponivel_lead, nomenclaturaParceiro), DCMessagePosition.Bottom);
                        break;
                    }
                    intent = new Intent(this, typeof(DetalhesProdutorActivity));
                    intent.PutExtra("idParceiro", idParceiro.Value.ToString());
                    this.StartActivityForResult(intent, 0);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void PreencheProdutor()
        {
            string param = ovTXT_Produtor.Text.Trim();

            // Needs at least three trimmed characters: "ab" does no lookup, "abc" does.
            if (param.Length > 2)
            {

                // Asks the repository for at most 100 matching partners, then shows them as the
                // autocomplete's suggestions.
                IList<Parceiro> listparceiro = ParceiroRepository.Instance.findParceirosDoUsuarioSuperior(null, param, true, null, 100, true);

                ovTXT_Produtor.Adapter = getArrayAdapter(this, (System.Collections.IList)listparceiro);

                ovTXT_Produtor.ShowDropDown();
            }
        }

        private void TimerConsulta_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopping here makes each start fire once. Elapsed runs off the UI thread, so the
            // view work is posted with RunOnUiThread.
            timerConsulta.Stop();
            RunOnUiThread(() => PreencheProdutor());
        }

        private void init()
        {
            ovLB_Produtor.Text = MobileContext.Instance.getNomenclaturaProdutorAT(GetString(Resource.String.produtor));
            // The list starts filtered by today's date.
            ovTXT_Data.Text = Contexto.Instance.DataHoraAtual.Date.ToShortDateString();

            PreencheListAtendimentos();
        }

        private async void PreencheListAtendimentos()
        {
            DateTime? dataCad = ovTXT_Data.Text.ParseDateTime();

            // Called without arguments, so parametros is rebuilt from the current date and
            // producer with offset 0.
            await SelecionaRegistros();


            var adpt = new AtendimentoAdapter(this, listAtendimento);

            // More than 40 rows in the first result switches to the endless adapter. It pages by
            // 50 and calls SelecionaRegistros with the stored parametros to fetch more.
            if (listAtendimento.Count() > 40)
            {
                global::com.pelnedex.crm.adapters.endless.InfinitoAdapterAsync<Atendimento> endlessAdapter = new global::com.pelnedex.crm.adapters.endless.InfinitoAdapterAsync<Atendimento>(adpt, 50, SelecionaRegistros, parametros);
                ovLV_Atendimento.Adapter = endlessAdapter;
            }
            else
            {
                ovLV_Atendimento.Adapter = adpt;
            }

            // The empty-state view is shown only when the adapter has no rows.
            if (ovLV_Atendimento.Adapter.Count > 0)
                ovEmptyMessage.Visibility = ViewStates.Gone;
            else
                ovEmptyMessage.Visibility = ViewStates.Visible;

            //Atualizar último registro aberto no list para exibir de acordo com a posição
            ovLV_Atendimento.PostDelayed(() => { ovLV_Atendimento.SetSelection(ultimaPosicao); }, 500);
        }

        private async System.Threading.Tasks.Task<List<Atendimento>> SelecionaRegistros(params object[] param)
        {
            // No arguments means a fresh query from the screen's fields; otherwise the endless
            // adapter's arguments are kept as the new parametros.
            if (param == null || param.Length == 0)
            {
                parametros = new object[] { 
                    ovTXT_Data.Text.ParseDateTime(),
                    idParceiro,
                    0
                } ;
            }
            else
            {
                parametros = param;
            }

            
            // With a producer chosen, the query is narrowed to it; the offset is the page's.
            if (idParceiro != null)
            {
                // Slot 1 is overwritten with the current producer, even when the arguments came
                // from the adapter.
                parametros[1] = idParceiro;
                listAtendimento = atendDao.findAtendimentos((DateTime?)parametros[0], (Int64?)parametros[1], (int)parametros[2], 50, IDLead);
            }
            else
            {
                // Without a producer, neither a partner nor a lead filter is applied, whatever
                // slot 1 holds.
                listAtendimento = atendDao.findAtendimentos((DateTime?)parametros[0], null, (int)parametros[2], 50, null);
            }


            // Each row's activity summary is awaited one after another, so loading time grows with
            // the number of rows returned.
            foreach (var item in listAtendimento)
            {
                var atd = item;
                string atividade = await new AtendimentoBO().VerificaAtividadesDoAtendimentoAsync(item.idAtendimento);
                atd.Atividades = atividade;
            }

            return listAtendimento;
        }


        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The list is reloaded only when another screen flagged a save. The flag is then reset
            // so that later returns do not reload again.
            if (DCStatics.salvouRegistro)
            {                
                PreencheListAtendimentos();
                DCStatics.salvouRegistro = false;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
