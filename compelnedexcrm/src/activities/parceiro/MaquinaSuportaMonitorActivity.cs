/*
 * Edits one machine-to-monitor link record: it either creates a new link for a machine by picking
 * a product, or toggles the active flag of an existing one. OnCreate reads the record id and
 * machine id from the Intent into static fields, and PreencheTela loads the matching record from
 * the shared static list in the repository's MaquinaSuportaMonitorController. The record being
 * edited lives in a MaquiSMonitorController instance. The save menu fills that record and passes
 * it to RegraMaquinaSuportaMonitor.SalvarOuAtualizar. The cancel menu can instead delete it
 * through RegraMaquinaSuportaMonitor.Excluir.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras;
using com.pelnedex.crm.arquitetura.regras.contato;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquina;
using HtmlAgilityPack;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "MaquinaSuportaMonitorActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class MaquinaSuportaMonitorActivity : CRMActivity
    {

        #region Variaveis
        /// <summary>
        /// These three properties are static, so they are shared by every instance of this screen
        /// and keep their values from one launch to the next until OnCreate overwrites them.
        /// </summary>
        private static bool novo { get; set; }
        private static long idMaquina { get; set; } = 0;
        private Android.App.AlertDialog.Builder builder;
        private static long IDMaquinaSuportaMonitor { get; set; } = -1;
        private Android.Views.IMenu iMenu;
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private CustomFormEditText ovTXT_Produto => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Produto);
        private CheckBox ovCB_Ativo => FindViewById<CheckBox>(Resource.Id.ovCB_Ativo);

        Produto ProdutoSelecionado = new Produto();
        MaquiSMonitorController MaquiSMonitorController = new MaquiSMonitorController();
        /// <summary>
        /// Starts as a one-element array holding 0, the same fallback the product picker uses when
        /// no ids are collected.
        /// </summary>
        private long?[] IDs = new long?[] { 0 };
        #endregion
        public MaquinaSuportaMonitorActivity() : base(Resource.Layout.activity_maquinasuportamonitor, "", false, false)
        {
        }

        #region CICLO DE VIDA

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.layout_maquinasuportamonitor);
            // Only an explicit 0 selects new mode. A missing extra yields the default -1, which is
            // stored and takes the edit path, where PreencheTela finds no match and uses an empty
            // record.
            var idMaquinaSuportaMonitor = Intent.GetLongExtra("IDMaquinaSuportaMonitor", -1);
            if (idMaquinaSuportaMonitor != 0)
            {
                IDMaquinaSuportaMonitor = idMaquinaSuportaMonitor;
                novo = false;
            }
            else
            {
                novo = true;
            }

            // When the extra is absent or empty, idMaquina keeps the static value from the
            // previous launch.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idMaquina")))
            {
                idMaquina = Convert.ToInt64(Intent.GetStringExtra("idMaquina"));
            }


            ovTXT_Produto.Click += OvTXT_Produto_Click;
            ovCB_Ativo.Checked = true;
            PreencheTela();
            // The form elements are collected after PreencheTela has filled the fields, and
            // validation is prepared on them for SalvarOuAtualizar.
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements, false, true, null);




        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_salvar, menu);
            // Save is hidden while the current partner has editing blocked; cancel is always
            // shown.
            menu.FindItem(Resource.Id.menu_salvar).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
            menu.FindItem(Resource.Id.menu_cancelar).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            if (id == Resource.Id.menu_cancelar)
            {
                // The discard action needs confirmation. If the held record's id is not -1 it
                // deletes that record before returning Ok, otherwise it just returns Ok; the
                // negative button does nothing.
                abreConfirmacao(
                         ref builder
                          , Resource.String.str_cancelar_alteracao
                          , Resource.String.str_cancelar_alteracao_pergunta

                          , (s1, e1) =>
                          {
                              //apaga os dados
                              if (this.MaquiSMonitorController.maquinaSuportaMonitor.IDMaquinaSuportaMonitor != -1)
                              {
                                  var res = RegraMaquinaSuportaMonitor.Excluir(MaquiSMonitorController.maquinaSuportaMonitor.IDMaquinaSuportaMonitor);
                                  DCUtils.MostraMensagem(string.Empty, res.Item2, DCMessagePosition.Bottom);
                                  SetResult(Result.Ok);
                                  Finish();

                              }
                              else
                              {
                                  SetResult(Result.Ok);
                                  Finish();
                              }
                          }
                          , (s1, e1) => { }
                );

            }
            else if (id == Resource.Id.menu_salvar)

                if (SalvarOuAtualizar())
                {
                    SetResult(Result.Ok);
                    Finish();
                }

            return base.OnOptionsItemSelected(item);
        }

        private async void OvTXT_Produto_Click(object sender, EventArgs e)
        {

            // Collects the monitor product ids already linked to this machine, e.g. entries for
            // machine 5 with products 10 and 12 give {10, 12}. If the shared list is empty, IDs
            // keeps its previous value.
            if (CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquina.MaquinaSuportaMonitorController.listmaquinaSuportaMonitor.Count > 0)
            {
                IDs = CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquina.MaquinaSuportaMonitorController.listmaquinaSuportaMonitor.Where(x => x.IdMaquina.Equals(idMaquina)).Select(s => new long?(s.IDProdutoMonitor)).ToArray();
            }
            // An empty result, when no entry matches the machine, is replaced by {0} so the
            // repository query never gets an empty array.
            if (IDs == null || IDs.Length == 0)
            {
                IDs = new long?[] { 0 };
            }

            var listProduto = await DroidUtils.EditText(() => { return arquitetura.repository.produto.ProdutoRepository.Instance.GetProdutoMaquinarioSuportaMonitorById(MaquinaSMController.IDProdutoSuportaMonitor, IDs, ""); }, sender);

            abreSeletorPopupLimitado(
                        GetString(Resource.String.str_selecione_produto)
                        , listProduto
                        , (View)sender
                        , (object s1, AdapterView.ItemClickEventArgs e1) =>
                        {
                            // The chosen list item is cast to Produto and its description is shown
                            // in the field.
                            ProdutoSelecionado = ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));
                            ovTXT_Produto.Text = ProdutoSelecionado.descricao;
                        }
                        , /*paginacao*/null
                        , (ev, ar) =>
                        {
                            // The clear callback drops the selection and empties the field.
                            ProdutoSelecionado = null;
                            ovTXT_Produto.Text = null;
                        }
                        , /*pesq null*/ null
                        , /*apareceCarregando*/ null
                        , /*multiSelect*/ true);


        }

    

        public bool SalvarOuAtualizar()
        {

            if (!fv.Validate(FormElements))
            {

                return false;
            }
            // An id of -1 means the held record is new, so product, active flag, machine and
            // description are copied into it. For an existing record only the active flag can
            // change.
            if (this.MaquiSMonitorController.maquinaSuportaMonitor.IDMaquinaSuportaMonitor == -1)
            {


                MaquiSMonitorController.maquinaSuportaMonitor.IDProdutoMonitor = ProdutoSelecionado.idProduto != -1 ? ProdutoSelecionado.idProduto : -1;
                MaquiSMonitorController.maquinaSuportaMonitor.Ativo = ovCB_Ativo.Checked ? 1 : 0;
                MaquiSMonitorController.maquinaSuportaMonitor.IdMaquina = idMaquina;
                MaquiSMonitorController.maquinaSuportaMonitor.Monitor = ProdutoSelecionado.descricao;
                MaquiSMonitorController.salvou = true;
            }
            else
            {
             
                MaquiSMonitorController.maquinaSuportaMonitor.Ativo = ovCB_Ativo.Checked ? 1 : 0;
            }


            // The rule call returns a pair: Item1 is the success flag returned to the caller and
            // Item2 is the message shown to the user.
            var res = RegraMaquinaSuportaMonitor.SalvarOuAtualizar(MaquiSMonitorController.maquinaSuportaMonitor);

            DCUtils.MostraMensagem(string.Empty, res.Item2, DCMessagePosition.Bottom);
            return res.Item1;
        }
        private void PreencheTela()
        {
            // New records have nothing to load, so the fields keep their OnCreate defaults, with
            // the active box checked.
            if (novo)
                return;

            try
            {
                // Searches the shared static list for the record id; when nothing matches, a fresh
                // empty record is used instead.
                MaquiSMonitorController.maquinaSuportaMonitor = CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquina.MaquinaSuportaMonitorController.listmaquinaSuportaMonitor.Where(s => s.IDMaquinaSuportaMonitor == IDMaquinaSuportaMonitor).FirstOrDefault() == null ? new  CRM_Mobile.Domain.com.pelnedex.cm.domain.maquinasuportamonitor.MaquinaSuportaMonitor() :
                    CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquina.MaquinaSuportaMonitorController.listmaquinaSuportaMonitor.Where(s => s.IDMaquinaSuportaMonitor == IDMaquinaSuportaMonitor).FirstOrDefault();

                ovTXT_Produto.Text = MaquiSMonitorController.maquinaSuportaMonitor?.Monitor;

                // The box is checked only when Ativo is exactly 1; any other value leaves it
                // unchecked.
                ovCB_Ativo.Checked = MaquiSMonitorController.maquinaSuportaMonitor.Ativo == 1 ? true : false;

            }
            catch (Exception ex)
            {
                // Load failures are reported to telemetry and shown to the user, and the screen
                // stays open.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }

        }
        #endregion
    }
    /// <summary>
    /// Holds the record being created or edited for one screen instance, together with a flag that
    /// SalvarOuAtualizar sets when it fills a new record.
    /// </summary>
    public class MaquiSMonitorController
    {
        #region Dark side
        public bool salvou { get; set; }

        public CRM_Mobile.Domain.com.pelnedex.cm.domain.maquinasuportamonitor.MaquinaSuportaMonitor maquinaSuportaMonitor { get; set; } = new CRM_Mobile.Domain.com.pelnedex.cm.domain.maquinasuportamonitor.MaquinaSuportaMonitor();

        #endregion
    }
}
