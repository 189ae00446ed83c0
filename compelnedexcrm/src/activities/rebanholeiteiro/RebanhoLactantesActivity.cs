/*
 * Runs an Android screen for creating or editing one lactating group of a dairy herd within an
 * inspection, together with the list of diets tied to that group. OnCreate reads the group,
 * inspection and herd ids from intent extras and loads each record through its repository
 * singleton. PreencheTela then fills the form and rebuilds the shared listDietaRebanhoLeiteiro.
 * Saving goes through RegraRebanhoLactantes. Each save path first passes through
 * MostrarMensagemNumeroAnimais, which may ask to delete manual pasture entries. A diet screen
 * opens only after the group saves successfully.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    /// <summary>
    /// Rotation, keyboard and screen-size changes are declared as handled, so Android does not
    /// recreate the activity and the records loaded in OnCreate stay in memory.
    /// </summary>
    [Activity(Label = "RebanhoLactantesActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class RebanhoLactantesActivity : CRMActivity, DietaRebanhoLactantesListenerAdapter.EventListener, global::Android.Views.View.IOnTouchListener
    {

        #region Propriedade
        /// <summary>
        /// Rebuilt by PreencheListDietas and read by the delete handler and
        /// MostrarMensagemNumeroAnimais; it stays null until PreencheTela has run.
        /// </summary>
        List<DietaRebanhoLeiteiro> listDietaRebanhoLeiteiro;
        private RebanhoLactantesRepository rebanhoLactantesDAO => RebanhoLactantesRepository.Instance;
        /// <summary>
        /// Starts from the intent extra; PreencheListDietas and the add-diet handler overwrite it
        /// with the entity's id, and it is the group id sent to the diet screen.
        /// </summary>
        long? IDRebanhoLactante = null;
        /// <summary>
        /// Set only from the intent. PreencheListDietas reads its Value whenever a group id is
        /// known, so it must be present in that case.
        /// </summary>
        long? IDVistoriaRebanhoLeiteiro = null;
        private VistoriaRebanhoLeiteiroRepository vistoriaRebanhoLeiteiroDAO => VistoriaRebanhoLeiteiroRepository.Instance;
        private RebanhoLactantes rebanhoLactantes { get; set; }
        private VistoriaRebanhoLeiteiro vistoriaRebanhoLeiteiro { get; set; }
        private RebanhoLeiteiroRepository rebanhoLeiteiroDAO => RebanhoLeiteiroRepository.Instance;
        private RebanhoLeiteiro rebanhoLeiteiro { get; set; }
        private DietaRebanhoLeiteiroRepository dietaRebanhoLeiteiroDAO => DietaRebanhoLeiteiroRepository.Instance;
        private IndiceProdutLeite indiceProdutLeite { get; set; }
        /// <summary>
        /// Each of these views is looked up again on every access, so they are only usable after
        /// SetContentView in OnCreate.
        /// </summary>
        private TableLayout formulario => FindViewById<TableLayout>(Resource.Id.formulario);
        private CustomFormEditText ovTXT_Descricao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Descricao);
        private CustomFormEditText ovTXT_DiasLactacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DiasLactacao);
        private CustomFormEditText ovTXT_LitrosLeiteDia => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_LitrosLeiteDia);
        private TextView ovTXT_IndiceProdutLeite => FindViewById<TextView>(Resource.Id.ovTXT_IndiceProdutLeite);
        private CustomFormEditText ovTXT_NumeroAnimais => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_NumeroAnimais);
        private TextView btn_AdcionarDieta => FindViewById<TextView>(Resource.Id.btn_AdcionarDieta);
        private ListView ovLV_Dieta => FindViewById<ListView>(Resource.Id.ovLV_Dieta);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);
        /// <summary>
        /// Evaluated once, when the activity object is built, from the current atendimento. It
        /// makes the form read-only (passed negated to PrepareValidation) and shows or hides the
        /// save and delete menu items.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        #endregion

        #region Construtores
        public RebanhoLactantesActivity() : base(Resource.String.rebanho_lactantes, "", false, false)
        { }
        #endregion

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // Stops setup before any layout or data is loaded when FechandoActivity reports
                // true.
                if (FechandoActivity())
                    return;

                SetContentView(Resource.Layout.ActivityRebanhoLactantesManter);

                // The list shows ovEmpty in its place when its adapter has no rows.
                ovLV_Dieta.EmptyView = ovEmpty;

                // The button shows a glyph from the bundled icon font instead of plain text.
                btn_AdcionarDieta.Text = FAUtil.GetCheatSheet("plus-square");
                btn_AdcionarDieta.SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
                btn_AdcionarDieta.SetTextColor(Color.ParseColor("#4f853d"));
                btn_AdcionarDieta.SetTextSize(ComplexUnitType.Sp, 11);

                // Lets the diet list handle its own scrolling inside the parent layout (see
                // OnTouch).
                ovLV_Dieta.SetOnTouchListener(this);

                // The three records follow one pattern: start as a new instance and swap in the
                // stored record when the extra is present. A failed lookup falls back to a new
                // instance, so later code never sees null. A non-numeric extra makes
                // Convert.ToInt64 throw, which ends in the catch below.
                rebanhoLactantes = new RebanhoLactantes();
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDRebanhoLactantes")))
                {
                    // Keeps the intent's id even if the lookup below finds nothing.
                    IDRebanhoLactante = Convert.ToInt64(Intent.GetStringExtra("IDRebanhoLactantes"));
                    rebanhoLactantes = rebanhoLactantesDAO.GetPorID(Convert.ToInt64(Intent.GetStringExtra("IDRebanhoLactantes")));
                    if (rebanhoLactantes == null)
                        rebanhoLactantes = new RebanhoLactantes();
                }

                vistoriaRebanhoLeiteiro = new VistoriaRebanhoLeiteiro();
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
                {
                    IDVistoriaRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));
                    vistoriaRebanhoLeiteiro = vistoriaRebanhoLeiteiroDAO.GetPorID(Convert.ToInt64(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")));
                    if (vistoriaRebanhoLeiteiro == null)
                        vistoriaRebanhoLeiteiro = new VistoriaRebanhoLeiteiro();
                }

                rebanhoLeiteiro = new RebanhoLeiteiro();
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDRebanhoLeiteiro")))
                {
                    // The herd record supplies the IDRebanhoLeiteiro copied into the group on
                    // save, and the inspection id used by the consult-diet menu item.
                    rebanhoLeiteiro = rebanhoLeiteiroDAO.GetPorID(Convert.ToInt64(Intent.GetStringExtra("IDRebanhoLeiteiro")));
                    if (rebanhoLeiteiro == null)
                        rebanhoLeiteiro = new RebanhoLeiteiro();
                }

                // Must run after the three records are loaded, because it reads them and the ids
                // above.
                PreencheTela();

                FormElements = el.ItensMenu(formulario);
                // Collects the form's inputs for the validator. The second argument locks the form
                // when retroactive editing is not allowed.
                fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo, true, null);

                // Handlers are attached after PreencheTela, so setting the litres text while
                // filling does not raise TextChanged; this is why PreencheTela computes the index
                // itself.
                ovTXT_LitrosLeiteDia.TextChanged += OvTXT_LitrosLeiteDia_TextChanged;
                btn_AdcionarDieta.Click += Btn_AdcionarDieta_Click;
                ovLV_Dieta.ItemClick += OvLV_Dieta_ItemClick;
            }
            catch (Exception ex)
            {
                // Any setup failure is reported and shown as a message, but the activity stays
                // open.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
            }
        }

        private void OvLV_Dieta_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Tapping any row saves the group first and opens the diet screen with only the
            // inspection and group ids, so the group is stored before diets are edited.
            MostrarMensagemNumeroAnimais(() =>
            {
                // The callback may run from a dialog button. The async lambda awaits the save on
                // the UI thread.
                RunOnUiThread(async () =>
                {
                    if (await SalvarOuAtualizar())
                    {
                        Intent intent = new Intent(this, typeof(DietaRebanhoLeiteiroActivity));
                        if (IDVistoriaRebanhoLeiteiro != null)
                            intent.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());

                        if (IDRebanhoLactante != null)
                            intent.PutExtra("IDRebanhoLactantes", IDRebanhoLactante.ToString());
                        DroidUtils.AbreActivity(intent);
                    }
                });
            });
        }

        private void Btn_AdcionarDieta_Click(object sender, EventArgs e)
        {
            MostrarMensagemNumeroAnimais(() =>
            {
                RunOnUiThread(async () =>
                {
                    if (await SalvarOuAtualizar())
                    {
                        Intent intent = new Intent(this, typeof(DietaRebanhoLeiteiroActivity));
                        if (IDVistoriaRebanhoLeiteiro != null)
                            intent.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());

                        // After a successful save, the entity's id is copied into
                        // IDRebanhoLactante and sent. This lets a group created by this save be
                        // passed on and used later by PreencheListDietas.
                        if (IDRebanhoLactante != null || rebanhoLactantes.IDRebanhoLactantes != -1)
                        {
                            IDRebanhoLactante = rebanhoLactantes.IDRebanhoLactantes;
                            intent.PutExtra("IDRebanhoLactantes", IDRebanhoLactante.ToString());
                        }

                        DroidUtils.AbreActivity(intent);
                    }
                });
            });

        }

        private void OvTXT_LitrosLeiteDia_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // An empty field clears both the stored index and its label instead of looking up an
            // index for zero.
            if (string.IsNullOrEmpty(ovTXT_LitrosLeiteDia.Text))
            {
                indiceProdutLeite = null;
                ovTXT_IndiceProdutLeite.Text = "";
                return;
            }

            // Text that does not parse gives null and becomes 0, so an index is still looked up,
            // for 0.
            decimal litrosLeiteDia = ovTXT_LitrosLeiteDia.Text.ToDecimal(bDecimal: true) ?? 0;

            indiceProdutLeite = RegraRebanhoLactantes.recuperaIndiceProdutLeite(litrosLeiteDia);

            // A null index leaves the label empty.
            ovTXT_IndiceProdutLeite.Text = indiceProdutLeite?.Descricao;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.menu_cadastro, menu);
            // The new action is always hidden. Delete and save are shown only when retroactive
            // editing is allowed.
            menu.FindItem(Resource.Id.action_novo).SetVisible(false);

            menu.FindItem(Resource.Id.action_excluir).SetVisible(permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.action_salvar_modal).SetVisible(permiteEditarAtendimentoRetroativo);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_salvar_modal:
                    // Closes the screen with Ok only after a successful save; a failed validation
                    // or save keeps it open.
                    MostrarMensagemNumeroAnimais(() =>
                    {
                        RunOnUiThread(async () =>
                        {
                            if (await SalvarOuAtualizar())
                            {
                                SetResult(Result.Ok, null);
                                Finish();
                            }
                        });
                    });
                    break;

                case Resource.Id.action_excluir:
                    abreConfirmacao(
                        Resource.String.app_name,
                        Resource.String.message_confirmacao_excluir,
                        delegate (Object s1, DialogClickEventArgs e1)
                        {
                            try
                            {
                                // Manual pasture entries of each diet are read before the group
                                // and its diets are removed (the lookup joins the diet) and deleted
                                // once the group is. This uses the list shown on screen, so the
                                // list must be loaded first.
                                var dietaPastagemManualBO = new DietaPastagemManualBO();
                                var listToDeleteCriterio = new List<DietaPastagemManual>();
                                foreach (DietaRebanhoLeiteiro dietaRebanhoLeiteiro in listDietaRebanhoLeiteiro)
                                    listToDeleteCriterio.AddRange(dietaPastagemManualBO.GetListDietaPastagemManualPorIdDieta(dietaRebanhoLeiteiro.IDDietaRebanhoLeiteiro));

                                var res = RegraRebanhoLactantes.Excluir(rebanhoLactantes.IDRebanhoLactantes);
                                // Item2 of the rule's result is the user-facing message. The
                                // screen closes with Ok only when Item1 reports success.
                                DCUtils.MostraMensagem(string.Empty, res.Item2);
                                if (!res.Item1)
                                    return;

                                // Reached only when the rule reported success, so a failed group
                                // deletion leaves the pasture entries in place.
                                foreach (DietaPastagemManual dietaPastagemManual in listToDeleteCriterio)
                                {
                                    dietaPastagemManualBO.Excluir(dietaPastagemManual.IdDietaPastagemManual);
                                }

                                SetResult(Result.Ok, null);
                                Finish();
                            }
                            catch (Exception ex)
                            {
                                // An exception from the lookup, the rule or the entry deletions is
                                // shown as a message and the screen stays open.
                                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                            }
                        },
                        delegate (Object s1, DialogClickEventArgs e1)
                        {
                        }, false, false);
                    break;

                case Resource.Id.action_consultar_dieta:
                    Intent intentConsultarDieta = new Intent(this, typeof(ConsultaDietaRebanhoLeiteiroActivity));
                    // Takes the inspection id from the herd record rather than from
                    // IDVistoriaRebanhoLeiteiro; the group ids come from the in-memory entity.
                    intentConsultarDieta.PutExtra("IDVistoriaRebanhoLeiteiro", rebanhoLeiteiro.IDVistoriaRebanhoLeiteiro.ToString());
                    intentConsultarDieta.PutExtra("IDRebanhoLeiteiro", rebanhoLactantes.IDRebanhoLeiteiro.ToString());
                    intentConsultarDieta.PutExtra("IDRebanhoLactantes", rebanhoLactantes.IDRebanhoLactantes.ToString());
                    DroidUtils.AbreActivity(intentConsultarDieta);
                    break;
            }
            // The base handler runs for every item, including those handled above.
            return base.OnOptionsItemSelected(item);
        }

        void PreencheTela()
        {
            // A group whose id is not -1 has its fields shown. Otherwise the form is cleared. In
            // both cases the diet list is reloaded at the end.
            if (rebanhoLactantes.IDRebanhoLactantes != -1)
            {
                ovTXT_Descricao.Text = rebanhoLactantes.Descricao;
                ovTXT_DiasLactacao.Text = rebanhoLactantes.DiasLactacao.ToString();
                // The decimal is formatted with the same bDecimal convention that ToDecimal parses
                // on save.
                ovTXT_LitrosLeiteDia.Text = rebanhoLactantes.LitrosLeiteDia.ToNumero(bDecimal: true);

                // Computed here directly because TextChanged is not yet attached during the first
                // fill.
                indiceProdutLeite = RegraRebanhoLactantes.recuperaIndiceProdutLeite(rebanhoLactantes.LitrosLeiteDia);
                ovTXT_IndiceProdutLeite.Text = indiceProdutLeite?.Descricao;

                ovTXT_NumeroAnimais.Text = rebanhoLactantes.NumeroAnimais.ToString();
            }
            else
            {
                ovTXT_Descricao.Text = null;
                ovTXT_DiasLactacao.Text = null;
                ovTXT_LitrosLeiteDia.Text = null;
                indiceProdutLeite = null;
                ovTXT_IndiceProdutLeite.Text = (string.Empty);
                ovTXT_NumeroAnimais.Text = null;
            }

            PreencheListDietas();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            // Form inputs are collected again before any refresh.
            FormElements = el.ItensMenu(formulario);
            // Only an Ok result, such as from a diet screen that saved, refreshes the screen.
            // PreencheTela reuses the in-memory group and reloads only the diets from the
            // repository.
            if (resultCode == Result.Ok)
                PreencheTela();
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Guards every save path. When the animal count changes and any diet has manual pasture
        /// entries, a confirmation appears. Confirming deletes those entries for every diet and
        /// then runs Callback; cancelling runs nothing. In every other case Callback runs at once.
        /// </summary>
        void MostrarMensagemNumeroAnimais(Action Callback)
        {
            bool chavePasto = false;

            // Runs one query per diet until the first diet with entries is found. It reads the
            // list before the null check below, so the list must already be loaded.
            foreach (DietaRebanhoLeiteiro dietaRebanhoLeiteiro in listDietaRebanhoLeiteiro)
            {
                var dietaPastagemManualBO = new DietaPastagemManualBO();
                var listToDeleteCriterio = dietaPastagemManualBO.GetListDietaPastagemManualPorIdDieta(dietaRebanhoLeiteiro.IDDietaRebanhoLeiteiro);

                if (listToDeleteCriterio.Count > 0)
                {
                    chavePasto = true;
                    break;
                }
            }

            if (
                rebanhoLactantes.IDRebanhoLactantes != -1 &&
                rebanhoLactantes.NumeroAnimais != (ovTXT_NumeroAnimais.Text.ToDecimal(bDecimal: true) ?? 0) &&
                listDietaRebanhoLeiteiro != null && listDietaRebanhoLeiteiro.Count > 0 &&
                chavePasto)
            {

                abreConfirmacao(Resource.String.message_confirmacao,
                    GetString(Resource.String.mensagem_confirmacao_troca_numero_animais_perda_pastagens),
                   delegate (Object s1, DialogClickEventArgs e1)
                   {
                       // Queries each diet's entries again and deletes every one, not just those
                       // of the first diet found above.
                       foreach (DietaRebanhoLeiteiro dietaRebanhoLeiteiro in listDietaRebanhoLeiteiro)
                       {
                           var dietaPastagemManualBO = new DietaPastagemManualBO();
                           var listToDeleteCriterio = dietaPastagemManualBO.GetListDietaPastagemManualPorIdDieta(dietaRebanhoLeiteiro.IDDietaRebanhoLeiteiro);
                           foreach (DietaPastagemManual dietaPastagemManual in listToDeleteCriterio)
                           {
                               dietaPastagemManualBO.Excluir(dietaPastagemManual.IdDietaPastagemManual);
                           }
                       }

                       // The entries are already deleted when Callback starts its save and
                       // validation.
                       Callback?.Invoke();

                   },
                   delegate (Object s1, DialogClickEventArgs e1)
                   {
                   }, false, false);
                return;
            }

            Callback?.Invoke();
        }

        /// <summary>
        /// Returns false without any message when validation fails. Otherwise it shows the rule's
        /// message and returns the rule's success flag.
        /// </summary>
        async Task<bool> SalvarOuAtualizar()
        {
            if (!AssociaValoresCampos()) return false;

            var result = await RegraRebanhoLactantes.SalvarOuAtualizar(rebanhoLactantes);

            DCUtils.MostraMensagem(string.Empty, result.Item2);
            return result.Item1;
        }

        /// <summary>
        /// Copies the form into the entity. The Value calls throw if a field does not parse, so a
        /// call with validar false needs fields that parse as numbers.
        /// </summary>
        bool AssociaValoresCampos(bool validar = true)
        {
            if (validar && !fv.Validate(FormElements)) return false;
            formulario.RequestFocus();

            // Links the group to the herd loaded in OnCreate; for a new herd instance this is
            // whatever that instance holds.
            rebanhoLactantes.IDRebanhoLeiteiro = rebanhoLeiteiro.IDRebanhoLeiteiro;
            rebanhoLactantes.Descricao = ovTXT_Descricao.Text;
            rebanhoLactantes.DiasLactacao = ovTXT_DiasLactacao.Text.ToDecimal(bDecimal: true).Value;
            rebanhoLactantes.LitrosLeiteDia = ovTXT_LitrosLeiteDia.Text.ToDecimal(bDecimal: true).Value;
            rebanhoLactantes.NumeroAnimais = ovTXT_NumeroAnimais.Text.ToDecimal(bDecimal: true).Value;
            return true;
        }

        /// <summary>
        /// Called through the adapter's listener. It reloads the diet list and completes
        /// synchronously, since nothing is awaited.
        /// </summary>
        public async Task onEvent(int data)
        {
            PreencheListDietas();
        }

        void PreencheListDietas()
        {
            // Starts empty so the list is never null when no group id is known.
            listDietaRebanhoLeiteiro = new List<DietaRebanhoLeiteiro>();
            if (rebanhoLactantes != null && rebanhoLactantes.IDRebanhoLactantes != -1)
            {
                // Keeps IDRebanhoLactante in step with a group that has been saved or loaded.
                IDRebanhoLactante = rebanhoLactantes.IDRebanhoLactantes;
            }

            if (IDRebanhoLactante != null)
            {
                // Filters by inspection and group; the two null arguments leave the other filters
                // unset.
                listDietaRebanhoLeiteiro =
                    dietaRebanhoLeiteiroDAO.findDietasRebanhoLeiteiro(
                        IDVistoriaRebanhoLeiteiro.Value,
                        null,
                        IDRebanhoLactante.Value,
                        null
                    );
            }

            if (listDietaRebanhoLeiteiro != null)
            {
                IListAdapter adapter = new DietaRebanhoLactantesListenerAdapter(this, listDietaRebanhoLeiteiro, this);

                // Lists longer than 40 diets are wrapped in InfinitoAdapterAsync; 40 or fewer use
                // the plain adapter.
                if (listDietaRebanhoLeiteiro.Count > 40)
                    adapter = new InfinitoAdapterAsync<DietaRebanhoLeiteiro>(adapter);
                // When already on the UI thread, RunOnUiThread runs the action at once, so the
                // adapter is in place before the call after this block.
                RunOnUiThread(() =>
                {
                    ovLV_Dieta.Adapter = adapter;
                    // ovEmpty becomes visible only when the adapter has zero rows.
                    ovEmpty.Visibility = ovLV_Dieta.Adapter == null || ovLV_Dieta.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });
                DroidUtils.ExpandListViewDieta(ovLV_Dieta);
            }
        }

        /// <summary>
        /// While a finger is down on the list, the parent is asked not to intercept, so the list
        /// scrolls itself; lifting the finger releases this. The event is then passed to the list's
        /// own handling and reported as consumed.
        /// </summary>
        public bool OnTouch(Android.Views.View v, MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    v.Parent.RequestDisallowInterceptTouchEvent(true);
                    break;

                case MotionEventActions.Up:
                    v.Parent.RequestDisallowInterceptTouchEvent(false);
                    break;
            }

            v.OnTouchEvent(e);
            return true;
        }
    }
}
