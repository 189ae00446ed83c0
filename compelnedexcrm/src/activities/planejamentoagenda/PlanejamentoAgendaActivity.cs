/*
 * Lets the user pick a service and check partner locations, then saves those locations as planned
 * for the date held in ConsultaPlanejamentoAgendaActivity.dataselecionada. Locations load in pages
 * of 50 through SelecionaRegistros, which feeds an InfinitoAdapterAsync built in
 * preencheListaLocaisAsync. Each tap on a row toggles that location's Check flag. When the service
 * requires an opportunity, checking also opens a picker that sets IDOportunidade. Save collects
 * the checked items from the adapter and passes them to RegraAgendaTrabalho. On success it returns
 * Result.Ok and finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Runtime;

using com.pelnedex.crm.contracts.local;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.planejamentoagenda;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.adapters.planejamentoagenda;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.contracts.servicoatendimento;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.arquitetura.regras.agendatrabalho;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.contracts.usuario;
using com.pelnedex.crm.contracts.oportunidade;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.arquitetura.repository.oportunidade;
using com.pelnedex.crm.contracts.safra;
using com.pelnedex.crm.arquitetura.repository.safra;

namespace com.pelnedex.crm.activities.planejamentoagenda
{
    /// <summary>
    /// Screen for choosing a service and the partner locations to plan on the date picked in
    /// ConsultaPlanejamentoAgendaActivity. Keyboard, layout, orientation and screen size changes are declared,
    /// so rotating keeps the checked locations instead of recreating the activity.
    /// </summary>
    [Activity(Label = "PlanejamentoAgendaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class PlanejamentoAgendaActivity : CRMActivity, AdapterView.IOnItemClickListener
    {
        /// <summary>
        /// Service list source; services are fetched only when the picker opens with an empty list.
        /// </summary>
        IServicoAtendimentoRepository repServicoAtendimento = ServicoAtendimentoRepository.Instance;
        /// <summary>
        /// Null until a service is picked; location rows cannot be checked while it is null.
        /// </summary>
        ServicoAtendimento servicoSelecionado;
        ILocalRepository localRep = LocalRepository.Instance;
        List<ServicoAtendimento> listServico = new List<ServicoAtendimento>();
        List<LocalParceiro> listLocalParceiro = new List<LocalParceiro>();
        /// <summary>
        /// Opportunities of the last location that was checked while a service requiring
        /// opportunities was selected.
        /// </summary>
        List<Oportunidade> listOportunidades;
        IOportunidadeRepository _repOportunidade = OportunidadeRepository.Instance;
        /// <summary>
        /// Null until the first page has loaded; Salvar loads it itself if it is still null.
        /// </summary>
        InfinitoAdapterAsync<LocalParceiro> adapterLV;
        /// <summary>
        /// Kept so the save handler can disable and re-enable the Save item.
        /// </summary>
        IMenu menu;
        ISafraRepository safraRep = SafraRepository.Instance;
        /// <summary>
        /// Paging arguments from the last load; the first element is cast to int and passed to the
        /// repository.
        /// </summary>
        object[] parametros;

        //Components
        CustomFormEditText ovTXT_Servico { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Servico); } }
        TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.ovTable_Parent); } }
        ListView ovLV_Locais { get { return FindViewById<ListView>(Resource.Id.ovLV_Locais); } }
        LinearLayout ovEmptyMessage { get { return FindViewById<LinearLayout>(Resource.Id.ovEmptyMessage); } }

        public PlanejamentoAgendaActivity() : base(Resource.String.act_pde_Title, string.Empty) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Activity_PlanejamentoAgenda);

            ovLV_Locais.OnItemClickListener = this;
            ovTXT_Servico.Click += OvTXT_Servico_Click;

            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements);

            // Starts loading the first page without awaiting it, so OnCreate returns before the
            // list is filled.
            preencheListaLocaisAsync();
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            // Rows stay unchangeable until a service is chosen, because the opportunity rule
            // depends on it.
            if (servicoSelecionado == null)
            {
                DCUtils.MostraMensagem(string.Empty, Resources.GetString(Resource.String.planejamento_agenda_selecionar_servico), (DCMessagePosition)DCMessagePositionConst.Top);
                return;
            }

            CheckBox checkbox = view.FindViewById<CheckBox>(Resource.Id.ovCKB_Planejar);

            Java.Lang.Object item = parent.GetItemAtPosition(position);
            LocalParceiro local = ObjectTypeHelper.Cast<LocalParceiro>(item);

            // Unchecking also drops any opportunity linked to the location; checking keeps
            // whatever id it already had.
            if (checkbox.Checked)
            {
                checkbox.Checked = false;
                local.IDOportunidade = null;
            }
            else
            {
                checkbox.Checked = true;
            }

            // Update marks the item as touched, and Check mirrors the checkbox that the adapter
            // redraws from.
            local.Update = true;
            local.Check = checkbox.Checked;

            fv.PrepareValidation(FormElements);

            // Only a newly checked location under a service that requires opportunities opens the
            // opportunity picker.
            if (local.Check == true && servicoSelecionado.requerOportunidade == true)
            {
                listOportunidades = this._repOportunidade.GetOportunidadesAgenda(local.IDLocal);

                this.abreSeletorPopup<DBNull>(Resource.String.oportunidades_do_local,
                       listOportunidades,
                       view,
                       (s1, e1) =>
                       {
                           Oportunidade oportunidade = ObjectTypeHelper.Cast<Oportunidade>(e1.Parent.GetItemAtPosition(e1.Position));
                           // The chosen opportunity is stored on the location and the list is
                           // redrawn.
                           local.IDOportunidade = oportunidade.IDOportunidade;

                            adapterLV.NotifyDataSetChanged();
                       },                       
                       () => DBNull.Value,
                       (s1, e1) =>
                       {
                           // This callback undoes the check that opened the picker.
                           checkbox.Checked = false;
                           local.Check = false;
                           fv.PrepareValidation(FormElements);
                           adapterLV.NotifyDataSetChanged();
                       }
                );
            }

            adapterLV.NotifyDataSetChanged();
        }

        private void OvTXT_Servico_Click(object sender, EventArgs e)
        {
            // Services are cached after the first non-empty load, so an empty result is fetched
            // again on the next click.
            if (listServico == null || listServico.Count == 0)
            {
                listServico = this.repServicoAtendimento.findServicosDoGrupo();
                fv.PrepareValidation(FormElements);
            }

            this.abreSeletorPopup<DBNull>(GetString(Resource.String.planejamento_agenda_selecionar_servico),
                            listServico,
                            (View)sender,
                            (s1, e1) =>
                            {
                                Java.Lang.Object item = e1.Parent.GetItemAtPosition(e1.Position);
                                ServicoAtendimento servicoAtendimentoTmp = servicoSelecionado;

                                servicoSelecionado = ObjectTypeHelper.Cast<ServicoAtendimento>(item);
                                if (servicoSelecionado != null)
                                    ovTXT_Servico.Text = servicoSelecionado.servico_descricao;

                                // Checks are cleared only when the selection moves into a service
                                // that requires opportunities from no service or from one that did
                                // not require them. For example, a service without the requirement
                                // followed by one with it clears every check, while two requiring
                                // services in a row keep the checks.
                                bool selecionouNovoServico = servicoAtendimentoTmp == null || servicoAtendimentoTmp.requerOportunidade == false;
                                if (selecionouNovoServico && servicoSelecionado.requerOportunidade == true)
                                {
                                    // Resets every loaded location, since checks made before had
                                    // no opportunity attached.
                                    adapterLV.GetItems().ToList().ForEach(x => { x.Check = false; x.IDOportunidade = default(long?); });
                                    adapterLV.NotifyDataSetChanged();
                                    fv.PrepareValidation(FormElements);
                                }
                            },
                            () => DBNull.Value
            );
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.Menu_Main_Save, menu);
            menu.FindItem(Resource.Id.menu_SaveItem).SetVisible(true);
            this.menu = menu;

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_SaveItem)
            {
                // Disabling Save stops a second tap while saving; a failed save re-enables it
                // through the callback.
                this.menu.FindItem(Resource.Id.menu_SaveItem).SetEnabled(false);

                Salvar(salvou =>
                {
                    if (salvou)
                    {
                        SetResult(Result.Ok);
                        Finish();
                    }
                    else
                    {
                        this.menu.FindItem(Resource.Id.menu_SaveItem).SetEnabled(true);
                        return;
                    }
                });
            }

            return base.OnOptionsItemSelected(item);
        }

        private async void Salvar(Action<bool> callBack)
        {

            // Every failure path dismisses the dialog it opened, shows a message where relevant,
            // and reports false through the callback.
            if (!fv.Validate(FormElements))
            {
                callBack(false);
                return;
            }

            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Drawable.spinner);
            tpd.Show();

            // If the initial load has not finished, it is awaited here so that there are items to
            // read.
            if (adapterLV == null)
            {
                await preencheListaLocaisAsync();
            }

            List<LocalParceiro> locaisSelecionados = adapterLV
            .GetItems()
            .Where(c => c.Check == true)
            .ToList();

            // At least one checked location is required.
            if (locaisSelecionados.Count < 1)
            {
                tpd.Dismiss();
                DCUtils.MostraMensagem(string.Empty, this.GetString(Resource.String.Restricao_LocalDataAgendaTrabalho), (DCMessagePosition)DCMessagePositionConst.Top);
                callBack(false);
                return;
            }

            // The date comes from a static field set by ConsultaPlanejamentoAgendaActivity and may
            // be null.
            DateTime? dataPlanejamento = ConsultaPlanejamentoAgendaActivity.dataselecionada;

            // Item1 tells whether the save worked; Item2 holds the message shown when it did not.
            Tuple<bool, string> retorno = RegraAgendaTrabalho.SalvarPlanejamentoAgenda(locaisSelecionados, this.servicoSelecionado, dataPlanejamento);

            if (!retorno.Item1)
            {
                tpd.Dismiss();
                DCUtils.MostraMensagem(string.Empty, retorno.Item2, (DCMessagePosition)DCMessagePositionConst.Bottom);
                callBack(false);
                return;
            }

            tpd.Dismiss();

            callBack(retorno.Item1);
        }

        private async Task<List<LocalParceiro>> SelecionaRegistros(params object[] param)
        {
            // The indeterminate spinner is shown only while the local list is still empty.
            if (this.listLocalParceiro.Count == 0)
            {
                SetProgressBarIndeterminateVisibility(true);
            }

            // A null or empty call starts from the first-element value 0.
            if (param == null || param.Length == 0)
            {
                parametros = new object[] { 0 };
            }
            else
            {
                parametros = param;
            }

            // Replaces the local list with the page returned for the first parameter and a page
            // size of 50.
            this.listLocalParceiro = await localRep.GetParceirosPlanejamentoAgendaAsync((int)parametros[0], 50);

            SetProgressBarIndeterminateVisibility(false);

            return listLocalParceiro;
        }

        private async Task preencheListaLocaisAsync()
        {
            await SelecionaRegistros(null);

            // The endless adapter gets the same page size of 50, the paging method and the
            // parameters of the first load.
            adapterLV = new InfinitoAdapterAsync<LocalParceiro>(new PlanejamentoAgendaAdapter(this, listLocalParceiro), 50, SelecionaRegistros, parametros);

            // The list is detached first and attached only when there are items; otherwise the
            // empty message is shown in its place.
            ovLV_Locais.Adapter = null;
            if (adapterLV.Count != 0)
            {
                ovLV_Locais.Adapter = adapterLV;
                ovEmptyMessage.Visibility = ViewStates.Gone;
            }
            else
                ovEmptyMessage.Visibility = ViewStates.Visible;
        }
    }
}
