/*
 * Edits one dairy-herd animal within an inspection. OnCreate resolves the animal and the
 * inspection from string IDs in the launching Intent, falling back to blank entities, then
 * PreencheTela loads the categories, fills the fields and loads the animal's diets. Every action
 * that opens another screen (add diet, dashboard, births, save) first goes through
 * SalvarOuAtualizar, which validates, copies field values into the entity and persists it, so
 * child screens receive a stored animal ID. An entity ID of -1 is treated throughout as an animal
 * not yet saved.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using DCExtension = System.DCExtension;
using Exception = System.Exception;

#endregion

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    [Activity(Label = "AnimalRebanhoLeiteiroActivity", ConfigurationChanges = (ConfigChanges)1184)]
    public class AnimalRebanhoLeiteiroActivity : CRMActivity, DietaAnimalRebanhoLeiteiroListenerAdapter.EventListener, View.IOnTouchListener
    {
        #region Daos
        /// <summary>
        /// Expression-bodied, so each access re-reads the repository's Instance instead of holding
        /// a reference.
        /// </summary>
        private VistoriaRebanhoLeiteiroRepository vistoriaRebanhoLeiteiroDAO => VistoriaRebanhoLeiteiroRepository.Instance;
        private RebanhoLeiteiroRepository rebanhoLeiteiroDAO => RebanhoLeiteiroRepository.Instance;
        private AnimalRebanhoLeiteiroRepository animalRebanhoLeiteiroDAO => AnimalRebanhoLeiteiroRepository.Instance;
        private DietaRebanhoLeiteiroRepository dietaRebanhoLeiteiroDAO => DietaRebanhoLeiteiroRepository.Instance;
        #endregion

        #region Elementos
        private VistoriaRebanhoLeiteiro vistoriaRebanhoLeiteiro;
        private List<RebanhoLeiteiro> listRebanhoLeiteiro;
        private RebanhoLeiteiro rebanhoLeiteiro;
        private AnimalRebanhoLeiteiro animalRebanhoLeiteiro;

        private List<DietaRebanhoLeiteiro> listDietaRebanhoLeiteiro;

        private long? IDAnimalRebanhoLeiteiro;
        private long? IDVistoriaRebanhoLeiteiro;

        /// <summary>
        /// Each of these view properties calls FindViewById on every access, so they only return
        /// views after SetContentView has run in OnCreate.
        /// </summary>
        private TableLayout formulario => FindViewById<TableLayout>(Resource.Id.formulario);
        private CustomFormEditText ovTXT_CategoriaAnimal => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_CategoriaAnimal);
        private CustomFormEditText ovTXT_Codigo => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Codigo);
        private CustomFormEditText ovTXT_Descricao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Descricao);
        private CustomFormEditText ovTXT_DataNascimento => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataNascimento);

        private TextView ovTXT_TextViewAnimalCategoriaAnimal => FindViewById<TextView>(Resource.Id.ovTXT_TextViewAnimalCategoriaAnimal);

        private TextView btn_AdcionarDieta => FindViewById<TextView>(Resource.Id.btn_AdcionarDieta);

        private ListView ovLV_Dieta => FindViewById<ListView>(Resource.Id.ovLV_Dieta);

        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovLL_Vazio);
        #endregion

        #region Parametros Configuração / Atendimento
        /// <summary>
        /// Field initializers run when the activity object is constructed, before OnCreate, and
        /// both values stay fixed for the life of the screen.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        /// <summary>
        /// Optional configured label for the category; when it is null, the layout's own label and
        /// the string resource are used instead.
        /// </summary>
        private domain.configuracao.Configuracao NOMENCLATURA_CATEGORIA = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_CATEGORIA);
        #endregion

        #region Métodos Formulário
        public AnimalRebanhoLeiteiroActivity() : base(Resource.Layout.app_bar_main, "", false, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                // The base call may decide the screen must close; FechandoActivity then stops
                // setup before any layout or data is touched.
                base.OnCreate(bundle);

                //Verifica se é para fechar a tela
                if (FechandoActivity())
                    return;

                SetContentView(Resource.Layout.rebanholeiteiro_animalrebanholeiteiro);
                // The empty placeholder is bound to the list here, and PreencheListDietas also
                // toggles its visibility explicitly.
                ovLV_Dieta.EmptyView = this.ovEmpty;
                // The button shows an icon-font glyph as its text, which is why the Font Awesome
                // typeface is applied right after.
                btn_AdcionarDieta.Text = FAUtil.GetCheatSheet("plus-square");
                btn_AdcionarDieta.SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
                btn_AdcionarDieta.SetTextColor(Color.ParseColor("#4f853d"));
                btn_AdcionarDieta.SetTextSize(ComplexUnitType.Pt, 11);

                // Lets the diet list handle scroll gestures itself; see OnTouch.
                ovLV_Dieta.SetOnTouchListener(this);

                // Starts with a blank entity that is replaced only when the Intent carries a
                // non-empty ID; a non-numeric ID makes Convert.ToInt64 throw, which the catch
                // below reports.
                animalRebanhoLeiteiro = new AnimalRebanhoLeiteiro();
                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("IDAnimalRebanhoLeiteiro")))
                {
                    IDAnimalRebanhoLeiteiro = Convert.ToInt64(this.Intent.GetStringExtra("IDAnimalRebanhoLeiteiro"));
                    animalRebanhoLeiteiro = animalRebanhoLeiteiroDAO.GetPorID(Convert.ToInt64(this.Intent.GetStringExtra("IDAnimalRebanhoLeiteiro")));

                    // An ID that matches no stored record leaves the screen usable as if creating
                    // a new animal, while IDAnimalRebanhoLeiteiro keeps the requested value.
                    if (animalRebanhoLeiteiro == null)
                    {
                        animalRebanhoLeiteiro = new AnimalRebanhoLeiteiro();
                    }
                }

                // Same lookup pattern for the inspection, whose ID and animal type PreencheTela
                // needs.
                vistoriaRebanhoLeiteiro = new VistoriaRebanhoLeiteiro();
                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
                {
                    IDVistoriaRebanhoLeiteiro = Convert.ToInt64(this.Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));
                    vistoriaRebanhoLeiteiro = vistoriaRebanhoLeiteiroDAO.GetPorID(Convert.ToInt64(this.Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")));

                    if (vistoriaRebanhoLeiteiro == null)
                    {
                        vistoriaRebanhoLeiteiro = new VistoriaRebanhoLeiteiro();
                    }
                }

                // Must run after both entities are resolved, since it reads their IDs to choose
                // the category list and the diets.
                PreencheTela();
                // Validation is prepared against the filled form, and the fields are locked when
                // retroactive editing is not permitted.
                FormElements = el.ItensMenu(formulario);
                fv.PrepareValidation(FormElements, bloqueia: !permiteEditarAtendimentoRetroativo);

                this.ovTXT_CategoriaAnimal.Click += this.ovTXT_CategoriaAnimal_Click;

                this.btn_AdcionarDieta.Click += Btn_AdcionarDieta_Click;
                // Tapping an existing diet row runs the same handler as the add button: it saves
                // the animal and opens the diet screen with only the inspection and animal IDs,
                // not the tapped diet.
                this.ovLV_Dieta.ItemClick += Btn_AdcionarDieta_Click;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(String.Empty, "ex.Message: " + ex.Message);
            }
        }

        /// <summary>
        /// Opens the diet editor only after a successful save, so a brand-new animal has been
        /// stored before its ID is passed on.
        /// </summary>
        private void Btn_AdcionarDieta_Click(object sender, EventArgs e)
        {
            if (SalvarOuAtualizar())
            {
                var dieta = new Intent(this, typeof(DietaRebanhoLeiteiroActivity));

                if(IDVistoriaRebanhoLeiteiro != null)
                {
                    dieta.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.Value.ToString());
                }

                // The entity's own ID is copied into the field so later diet reloads use it; when
                // the field is still null and the entity holds -1, no animal extra is sent.
                if (IDAnimalRebanhoLeiteiro != null || animalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro != -1)
                {
                    IDAnimalRebanhoLeiteiro = animalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro;
                    dieta.PutExtra("IDAnimalRebanhoLeiteiro", IDAnimalRebanhoLeiteiro.Value.ToString());
                }
                
                DroidUtils.AbreActivity(dieta);
            }
        }

        /// <summary>
        /// Opens a picker over listRebanhoLeiteiro titled with the configured nomenclature or,
        /// failing that, the resource label; the choice replaces rebanhoLeiteiro, which
        /// AssociaValoresCampos later copies into the animal.
        /// </summary>
        private void ovTXT_CategoriaAnimal_Click(object sender, EventArgs e)
        {
            abreSeletorPopup(NOMENCLATURA_CATEGORIA?.valor ?? GetString(Resource.String.ovTXT_CategoriaAnimal_Label), listRebanhoLeiteiro, (View)sender, (s1, e1) =>
            {
                rebanhoLeiteiro = e1.Parent.GetItemAtPosition(e1.Position).Cast<RebanhoLeiteiro>();
                ovTXT_CategoriaAnimal.Text = rebanhoLeiteiro.Descricao_CategoriaAnimal;
            }, () => { return DBNull.Value; });
        }

        /// <summary>
        /// Returning false while closing keeps the menu from being shown at all.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            //Verifica se é para fechar a tela
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_manutencao, menu);

            menu.FindItem(Resource.Id.action_mais).SetVisible(false);
            // Delete and save appear only when retroactive editing is permitted, while the birth
            // action is always visible.
            menu.FindItem(Resource.Id.action_excluir).SetVisible(permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.action_salvar).SetVisible(permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.action_parto).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_salvar:
                    // Captured before saving, because -1 is what marks a new animal; after a
                    // successful save of a new animal the birth screen opens with the ID the
                    // entity then holds.
                    bool novo = animalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro == -1;
                    RunOnUiThread(() =>
                    {
                        if (SalvarOuAtualizar())
                        {
                            SetResult(Result.Ok);
                            Finish();

                            if (novo)
                            {
                                var parto = new Intent(this, typeof(PartoAnimalRebanhoLeiteiroActivity));
                                parto.PutExtra("IDAnimalRebanhoLeiteiro", animalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro.ToString());
                                DroidUtils.AbreActivity(parto);
                            }
                        }
                    });
                    break;
                case Resource.Id.action_excluir:
                    // On confirmation the rule's message is shown and the screen closes with Ok
                    // whatever the first tuple element reports, so the calling list reloads.
                    abreConfirmacao(Resource.String.Geral_Mensagem_Titulo_Confirmacao, Resource.String.Geral_Label_Excluir, (s1, e1) =>
                    {
                        var tuple = RegraAnimalRebanhoLeiteiro.Excluir(animalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro);
                        DCUtils.MostraMensagem(string.Empty, tuple.Item2);
                        SetResult(Result.Ok);
                        Finish();
                    }, (s1, e1) => { });
                    break;
                case Resource.Id.action_dashboard:
                    // Saves first so the dashboard receives the inspection, category and animal
                    // IDs of a stored record.
                    RunOnUiThread(() =>
                    {
                        if (SalvarOuAtualizar())
                        {
                            var entreguista = new Intent(this, typeof(ConsultaDietaRebanhoLeiteiroActivity));
                            entreguista.PutExtra("IDVistoriaRebanhoLeiteiro", vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro.ToString());
                            entreguista.PutExtra("IDRebanhoLeiteiro", animalRebanhoLeiteiro.IDRebanhoLeiteiro.ToString());
                            entreguista.PutExtra("IDAnimalRebanhoLeiteiro", animalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro.ToString());
                            DroidUtils.AbreActivity(entreguista);
                        }
                    });
                    break;
                // Birth history needs a stored animal, hence the same save-then-open pattern.
                case Resource.Id.action_parto:
                    RunOnUiThread(() =>
                    {
                        if (SalvarOuAtualizar())
                        {
                            var parto = new Intent(this, typeof(ConsultaPartoAnimalRebanhoLeiteiroActivity));
                            parto.PutExtra("IDAnimalRebanhoLeiteiro", animalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro.ToString());
                            DroidUtils.AbreActivity(parto);
                        }
                    });
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// A new animal (ID -1) gets every category of the inspection's herd for its animal type,
        /// with the first preselected; an existing animal gets only its own stored category.
        /// </summary>
        private void PreencheTela()
        {
            #region Preenchendo Entidades
            if (animalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro == -1)
            {
                listRebanhoLeiteiro = rebanhoLeiteiroDAO.GetPlantelPorVistoriaRebanhoLeiteiroETipoAnimal(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro, vistoriaRebanhoLeiteiro.IDTipoAnimal.Value);
                rebanhoLeiteiro = listRebanhoLeiteiro[0];
            }
            else
            {
                listRebanhoLeiteiro = new List<RebanhoLeiteiro>();
                rebanhoLeiteiro = rebanhoLeiteiroDAO.GetPorID(animalRebanhoLeiteiro.IDRebanhoLeiteiro);
                listRebanhoLeiteiro.Add(rebanhoLeiteiro);
            }
            #endregion

            #region Preenchendo Nomeclatura do Label
            if(NOMENCLATURA_CATEGORIA != null)
            {
                ovTXT_TextViewAnimalCategoriaAnimal.Text = NOMENCLATURA_CATEGORIA.valor;
            }
            #endregion

            #region Preenchendo Campos
            // With exactly one option the field is prefilled; with several it stays blank, yet
            // rebanhoLeiteiro still holds the first entry and is what gets saved unless the picker
            // selects another. An existing animal always has one entry, so its category shows.
            if (listRebanhoLeiteiro.Count == 1)
            {
                ovTXT_CategoriaAnimal.Text = listRebanhoLeiteiro[0].Descricao_CategoriaAnimal;
            }
            else
            {
                ovTXT_CategoriaAnimal.Text = null;
            }

            // Existing animals cannot change category, and a Codigo of 0 is shown as an empty
            // field rather than "0".
            if (animalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro != -1)
            {
                ovTXT_CategoriaAnimal.Enabled = false;
                ovTXT_Codigo.Text = animalRebanhoLeiteiro.Codigo == 0 ? null : animalRebanhoLeiteiro.Codigo.ToString();
                ovTXT_Descricao.Text = animalRebanhoLeiteiro.Descricao;
                ovTXT_DataNascimento.Text = (animalRebanhoLeiteiro.DataNascimento != null) ? animalRebanhoLeiteiro.DataNascimento.Value.ToShortDateString() : null;
            }
            else
            {
                ovTXT_CategoriaAnimal.Enabled = true;
                ovTXT_Codigo.Text = null;
                ovTXT_Descricao.Text = null;
                ovTXT_DataNascimento.Text = null;
            }
            #endregion

            PreencheListDietas();
        }

        /// <summary>
        /// Form elements are rebuilt first; on Ok the fields are refilled from the animal held in
        /// memory and the diets are queried again.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            FormElements = el.ItensMenu(formulario);

            if (resultCode == Result.Ok)
            {
                PreencheTela();
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Returns false without touching storage when validation fails; otherwise the rule's
        /// message is shown on every attempt and its success flag is returned.
        /// </summary>
        private bool SalvarOuAtualizar()
        {
            if (!AssociaValoresCampos())
            {
                return false;
            }

            var tuple = RegraAnimalRebanhoLeiteiro.SalvarOuAtualizar(animalRebanhoLeiteiro);
            DCUtils.MostraMensagem(string.Empty, tuple.Item2);
            return tuple.Item1;
        }

        /// <summary>
        /// With validar false the field checks are skipped and values are copied as typed. Codigo
        /// goes through ToInt().Value, so it depends on validation having accepted a number; the
        /// birth date text goes through ParseDateTime.
        /// </summary>
        private bool AssociaValoresCampos(bool validar = true)
        {
            if (validar && !fv.Validate(FormElements))
                return false;

            formulario.RequestFocus();

            #region Atribuindo valores aos campos

            animalRebanhoLeiteiro.IDRebanhoLeiteiro = rebanhoLeiteiro.IDRebanhoLeiteiro;
            animalRebanhoLeiteiro.Codigo = ovTXT_Codigo.Text.ToInt().Value;
            animalRebanhoLeiteiro.Descricao = ovTXT_Descricao.Text;
            animalRebanhoLeiteiro.DataNascimento = ovTXT_DataNascimento.Text.ParseDateTime();
            #endregion

            return true;
        }

        /// <summary>
        /// Callback from the diet adapter's listener interface; the integer argument is ignored and
        /// the list is simply reloaded.
        /// </summary>
        public async Task onEvent(int data)
        {
            PreencheListDietas();
        }

        /// <summary>
        /// Rebuilds the diet list for the current animal; a new animal with no stored ID keeps an
        /// empty list, so the empty placeholder shows.
        /// </summary>
        private void PreencheListDietas()
        {
            Android.Widget.IListAdapter adapter;

            listDietaRebanhoLeiteiro = new List<DietaRebanhoLeiteiro>();

            if (animalRebanhoLeiteiro != null)
            {
                if(animalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro != -1)
                {
                    // Syncs the field with a saved entity, so a just-created animal, now holding a
                    // real ID, starts showing its diets.
                    IDAnimalRebanhoLeiteiro = animalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro;
                }
            }

            if(IDAnimalRebanhoLeiteiro != null)
            {
                // Filters by inspection and animal, passing null for the two middle parameters.
                listDietaRebanhoLeiteiro = dietaRebanhoLeiteiroDAO.findDietasRebanhoLeiteiro(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro, null, null, IDAnimalRebanhoLeiteiro.Value);
            }

            if (listDietaRebanhoLeiteiro != null)
            {
                adapter = new DietaAnimalRebanhoLeiteiroListenerAdapter(this, listDietaRebanhoLeiteiro, this);
                // More than 40 diets wraps the adapter in InfinitoAdapterAsync with 50 as its
                // argument; 41 diets are wrapped, while 40 use the plain adapter.
                if (listDietaRebanhoLeiteiro.Count > 40)
                {
                    adapter = new InfinitoAdapterAsync<DietaRebanhoLeiteiro>(adapter, 50);
                }

                RunOnUiThread(() =>
                {
                    ovLV_Dieta.Adapter = adapter;
                    // The placeholder is visible only when an adapter exists and has zero rows.
                    ovEmpty.Visibility = ovLV_Dieta.Adapter == null || ovLV_Dieta.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });

                ovLV_Dieta.ExpandListViewDieta();
            }
        }

        /// <summary>
        /// On Down the list asks its parent chain not to intercept touches, so drags scroll the
        /// list rather than the surrounding layout; on Up interception is allowed again. The event
        /// is still passed to the list and always reported as handled.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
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
        #endregion
    }
}
