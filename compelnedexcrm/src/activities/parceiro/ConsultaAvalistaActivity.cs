/*
 * Shows the guarantors linked to the partner held in RegraParceiroNew.Parceiro, lets the user
 * narrow them by name and opens AvalistaActivity for a tapped row. PreencherTela is the single
 * render path: it loads the partner's links from ParceiroAvalistaBO when the shared list is
 * missing or empty, drops entries flagged Excluido and toggles the empty view. Typing, returning
 * from another activity and picking from the selector dialog all lead back into PreencherTela. The
 * selector dialog lists guarantors not yet bound to the partner and appends the chosen one to the
 * shared in-memory list, so nothing is written to storage in this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
namespace com.pelnedex.crm.activities.parceiro
{
    /// <summary>
    /// Declaring orientation, screen size and keyboard changes keeps Android from recreating the
    /// activity on rotation, so the typed search and the shown list survive it.
    /// </summary>
    [Activity(Label = "ConsultaAvalistaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    class ConsultaAvalistaActivity : CRMActivity
    {
        /// <summary>
        /// Expression-bodied lookups: every read calls FindViewById again, so they only work after
        /// SetContentView has run in OnCreate.
        /// </summary>
        private ListView ovLV_Avalista => FindViewById<ListView>(Resource.Id.ovLV_ParceiroAvalista);
        private AutoCompleteTextView ovTXT_Nome => FindViewById<AutoCompleteTextView>(Resource.Id.ovTXT_NomeAvalistaConsulta);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        /// <summary>
        /// Last search term, upper-cased from the box text as typed, surrounding spaces included.
        /// </summary>
        private string nomeParceiroBusca;
        /// <summary>
        /// Started while the search box holds three or more non-blank characters and stopped
        /// otherwise.
        /// </summary>
        private System.Timers.Timer timerComplete = new System.Timers.Timer();

        public ConsultaAvalistaActivity() : base(Resource.String.title_activity_consulta_avalista, "", true, false)
        {

        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When FechandoActivity reports true the layout is never set, so none of the view
            // properties may be used after this point.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_consulta_avalista);

            Title = Start.currentActivity.GetString(Resource.String.title_activity_consulta_avalista);

            ovLV_Avalista.ItemClick += ovLV_Avalista_ItemClicked;


            ovTXT_Nome.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>(ovTXT_Nome_TextChanged);


            ovTXT_Nome.EditorAction += new EventHandler<TextView.EditorActionEventArgs>(ovTXT_Nome_EditorAction);

            // First fill has no name filter, so every link not flagged Excluido is listed.
            PreencherTela();

        }

        void ovTXT_Nome_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Runs for any editor action; with an empty box the dropdown and focus are left alone,
            // but the keyboard is still hidden below.
            if (ovTXT_Nome.Text != "")
            {
                ovTXT_Nome.DismissDropDown();
                ovTXT_Nome.ClearFocus();
            }

            InputMethodManager inputManager = (InputMethodManager)this.GetSystemService(Activity.InputMethodService);//esconde teclado quando clica em done após buscar
            inputManager.HideSoftInputFromWindow(ovTXT_Nome.ApplicationWindowToken, HideSoftInputFlags.None);
        }

        void ovTXT_Nome_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Empty or whitespace-only text restores the full list; one or two visible characters
            // change nothing on screen, so a partial term such as "an" keeps the previous result.
            if (ovTXT_Nome.Text.Trim().Length == 0)
            {
                PreencherTela();
            }

            // From three trimmed characters on, the upper-cased text becomes a contains-filter,
            // e.g. typing "sil" lists every guarantor whose name contains "SIL".
            if (ovTXT_Nome.Text.Trim().Length >= 3)
            {
                nomeParceiroBusca = ovTXT_Nome.Text.ToUpper();
                PreencherTela(nomeParceiroBusca);

                timerComplete.EndInit();
                timerComplete.Start();
            }
            else
            {
                timerComplete.Stop();
            }
        }

        void ovLV_Avalista_ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Converts the tapped row's item back to the ParceiroAvalista that PreencherTela
            // placed in the adapter.
            ParceiroAvalista pAvalista = e.Parent.GetItemAtPosition(e.Position).Cast<ParceiroAvalista>();

            Intent i = new Intent(this, typeof(AvalistaActivity));//precisa saber se é editar ou novo

            // Both ids are sent as string extras, not as numbers.
            i.PutExtra("idparceiroavalista", pAvalista.IDParceiroAvalista.ToString());
            i.PutExtra("idavalista", pAvalista.IDAvalista.ToString());

            DroidUtils.AbreActivity(i);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            // The shared save/delete menu is reused here with its new and delete entries hidden.
            MenuInflater.Inflate(Resource.Menu.modal_salvar_excluir, menu);

            menu.FindItem(Resource.Id.btnMenuNovoItemMenu).SetVisible(false);
            menu.FindItem(Resource.Id.btnMenuExcluirItemMenu).SetVisible(false);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {

                case Resource.Id.btnMenuNovoItemMenu:
                    // Opens the selector of guarantors not yet linked to this partner.
                    AbrirSeletor();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Builds and shows a modal dialog listing guarantors with no link to the current partner;
        /// any exception while inflating, loading or showing ends the method through the empty
        /// catch and no dialog appears.
        /// </summary>
        private async void AbrirSeletor()
        {

            View view = null;

            try
            {
                using (LayoutInflater li = LayoutInflater)
                {
                    using (view = li.Inflate(Resource.Layout.layout_dialog_seletor_avalista, null))
                    {
                        TableLayout ovTl_CepFiltroLocalDialog = view.FindViewById<TableLayout>(Resource.Id.ovTL_CepFiltroLocalDialog);
                        ListView ovLV_AvalistasAvulso = view.FindViewById<ListView>(Resource.Id.ovLV_SeletorAvalistas);
                        CustomFormEditText ovTXT_AvalistaAvulso = view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_SeletorAvalistas);

                        AlertDialog.Builder builder = new AlertDialog.Builder(this);

                        builder.SetView(view);
                        builder.SetTitle("Avalistas");
                        // Not cancelable, so the dialog closes only through its two buttons or by
                        // picking a row.
                        builder.SetCancelable(false);

                        AlertDialog alertDialog = builder.Create();


                        alertDialog.SetButton("Fechar", async (sender, args) =>
                        {
                            ((AlertDialog)sender).Dismiss();
                        });

                        // The second button leaves the selector and opens AvalistaActivity with
                        // isEditandoAvalista set, for registering a guarantor from scratch.
                        alertDialog.SetButton2("Adicionar Novo Avalista", async (sender, args) =>
                        {
                            ((AlertDialog)sender).Dismiss();

                            Intent i = new Intent(this, typeof(AvalistaActivity));
                            i.PutExtra("isEditandoAvalista", true);
                            DroidUtils.AbreActivity(i);
                        });


                        // Awaited before Show, so the dialog appears only once the unbound
                        // guarantors for the partner's IDParceiro are loaded.
                        IEnumerable<Avalista> avalistas = await new AvalistaBO().GetAllWithNoBondOnParceiroAsync(RegraParceiroNew.Parceiro.IDParceiro);


                        var AvalistasAvulso = avalistas;

                        ovLV_AvalistasAvulso.Adapter = getArrayAdapter(this, AvalistasAvulso.ToArray());

                        // Every keystroke filters the originally loaded set again, so filters
                        // never stack and deleting characters widens the result.
                        ovTXT_AvalistaAvulso.TextChanged += async (sender, e) =>
                        {
                            await BuscarAvalistaEditText(ovTXT_AvalistaAvulso, ovLV_AvalistasAvulso, AvalistasAvulso);
                        };


                        // A tap links the chosen guarantor and closes the dialog.
                        ovLV_AvalistasAvulso.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e1)
                        {
                            SeletorAvalistaItemClick(e1, alertDialog);
                        };

                        alertDialog.Show();
                    }
                }

            }
            catch
            {
            }

        }

        /// <summary>
        /// Non-empty text filters the given list by Nome, upper-casing both sides; empty text
        /// refills the list from GetAllAsync, which returns every guarantor rather than only the
        /// unbound set loaded by AbrirSeletor. Reassigning the parameter affects only this call.
        /// </summary>
        private async Task BuscarAvalistaEditText(CustomFormEditText editText, ListView listView, IEnumerable<Avalista> avalistas)
        {
            if (!string.IsNullOrEmpty(editText.Text))
            {
                avalistas = avalistas.Where(x => x.Nome.ToUpper().Contains(editText.Text.ToUpper()));

                listView.Adapter = getArrayAdapter(this, avalistas.ToArray());
            }
            else
            {
                avalistas = await new AvalistaBO().GetAllAsync();
                listView.Adapter = getArrayAdapter(this, avalistas.ToArray());
            }
        }

        private void SeletorAvalistaItemClick(AdapterView.ItemClickEventArgs e1, AlertDialog alertDialog)
        {
            // Reads the Avalista at the tapped position from the dialog's adapter.
            Avalista pAvalista = e1.Parent.GetItemAtPosition(e1.Position).Cast<CRM.Entidades.entidades.Avalista>();

            // The link is only added in memory; PreencherTela then re-renders, and because the
            // list is now non-empty it is not reloaded from ParceiroAvalistaBO.
            SalvarNovoAvalista(pAvalista);
            PreencherTela();

            alertDialog.Dismiss();
        }

        /// <summary>
        /// Appends a ParceiroAvalista carrying only the guarantor id and entity to the partner's
        /// list, leaving IDParceiroAvalista at its default. If the add throws, for example on a
        /// null listParceiroAvalistas, the message is shown and false is returned.
        /// </summary>
        private bool SalvarNovoAvalista(Avalista avalista)
        {
            try
            {
                ParceiroAvalista pAvalista = new ParceiroAvalista()
                {
                    IDAvalista = avalista.IDAvalista,
                    AvalistaEntidade = avalista
                };

                RegraParceiroNew.Parceiro.listParceiroAvalistas.Add(pAvalista);
                return true;
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);

                return false;
            }

        }

        private void PreencherTela(string nome = null)
        {
            try
            {
                // A null or empty shared list is read again from the database on every call, so a
                // partner without links queries ParceiroAvalistaBO on each refresh; a non-empty
                // list is reused, which keeps additions made in memory.
                if (RegraParceiroNew.Parceiro.listParceiroAvalistas == null || RegraParceiroNew.Parceiro.listParceiroAvalistas.Count == 0)
                    RegraParceiroNew.Parceiro.listParceiroAvalistas = new ParceiroAvalistaBO().GetListByParceiro(RegraParceiroNew.Parceiro.IDParceiro);

                List<ParceiroAvalista> listAvalistas;

                if (!string.IsNullOrEmpty(nome))
                {
                    // Both branches drop links flagged Excluido, so removed links stay in the
                    // shared list but are never shown; both sides are upper-cased, so "ana" finds
                    // "Ana".
                    listAvalistas = RegraParceiroNew.Parceiro.listParceiroAvalistas.Where(av => av.AvalistaNome.ToUpper().Contains(nome.ToUpper()) && !av.Excluido).ToList();
                }
                else
                {
                    listAvalistas = RegraParceiroNew.Parceiro.listParceiroAvalistas.Where(av => !av.Excluido).ToList();
                }

                ParceiroAvalistaAdapter adapter = new ParceiroAvalistaAdapter(this, listAvalistas);

                ovLV_Avalista.Adapter = adapter;

                // The empty view is shown only when the new adapter has zero rows.
                if (ovLV_Avalista.Count > 0)
                {
                    ovEmpty.Visibility = ViewStates.Gone;
                }
                else
                {
                    ovEmpty.Visibility = ViewStates.Visible;
                }

                ovEmpty.Enabled = true;

                ovLV_Avalista.Enabled = true;
                return;
            }
            catch (Exception)
            {
                // Any failure, such as a null AvalistaNome during filtering, leaves the empty view
                // visible and keeps the previous adapter.
                ovEmpty.Visibility = ViewStates.Visible;
                return;
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Re-renders from the shared list whenever a started activity returns, so changes made
            // there to RegraParceiroNew.Parceiro appear here.
            PreencherTela();

            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
