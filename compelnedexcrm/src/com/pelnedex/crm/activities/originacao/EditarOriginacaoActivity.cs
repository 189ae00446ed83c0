/*
 * Android screen that creates, edits or shows one Originacao, which assigns a percentage of a
 * plan's delivery quantity to a silo. OnCreate copies the Intent extras into the originacao and
 * silo fields and into Total, and fills the inputs when an existing record id arrives. Leaving or
 * entering the percentage field recomputes the quantity from Total, and tapping the silo field
 * opens a searchable picker of silos not yet used on the plan. Save validates the form, copies the
 * chosen silo and the typed values into originacao and hands it to RegraOriginacao. Delete asks
 * for confirmation and then removes the record by plan and record id.
 */
namespace com.pelnedex.crm.com.pelnedex.crm.activities.originacao {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Android.App;
    using CRM.Entidades.entidades;
    using global::com.pelnedex.crm.arquitetura.cm.geral;
    
    
    /// <summary>
    /// EditarOriginacaoActivity
    /// </summary>
    [global::Android.App.ActivityAttribute(Label="EditarOriginacaoActivity", ConfigurationChanges=(global::Android.Content.PM.ConfigChanges.Orientation 
                    | global::Android.Content.PM.ConfigChanges.ScreenSize))]
    public class EditarOriginacaoActivity : global::com.pelnedex.crm.activities.CRMActivity {
        /// <summary>
        /// Builder for the delete confirmation dialog, passed by reference to abreConfirmacao.
        /// </summary>
        private Android.App.AlertDialog.Builder builder;
        /// <summary>
        /// Record being edited. OnCreate fills it from the extras, Salvar overwrites its silo and
        /// values from the screen, and the delete action reads its two ids.
        /// </summary>
        private CRM_Mobile.Domain.com.pelnedex.cm.domain.Originacao.Originacao originacao = new CRM_Mobile.Domain.com.pelnedex.cm.domain.Originacao.Originacao();
        
        /// <summary>
        /// Silo currently chosen. Salvar copies its idsilo and Descricao into originacao, so a new
        /// record saved without picking a silo carries this default object's values.
        /// </summary>
        private CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca.Silo silo = new CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca.Silo();
        
        /// <summary>
        /// Silo cache loaded on the first tap of the silo field. The click handler stores its
        /// filtered result back here, so later taps reuse the reduced list.
        /// </summary>
        private List<Silo> listSilos;
        
        /// <summary>
        /// Base quantity from the "total" extra, or 0 when that extra is absent. The quantity field
        /// shows Total * percent / 100; for example 2000 at 25% gives 500.
        /// </summary>
        private decimal Total;
        
        /// <summary>
        /// When this equals "consultar", the menu hides save and delete, which leaves the screen
        /// read-only through the menu.
        /// </summary>
        private string acao = "";
        
        /// <summary>
        /// Each of these properties calls FindViewById on every access; none of them caches the
        /// view.
        /// </summary>
        private Android.Widget.TableLayout ovLL_Originacao {
            get {
                return this.FindViewById<Android.Widget.TableLayout>(Resource.Id.ovLL_Originacao);
            }
        }
        private Android.Widget.EditText ovTXT_Silo {
            get {
                return this.FindViewById<Android.Widget.EditText>(Resource.Id.ovTXT_Silo);
            }
        }
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_Percentual {
            get {
                return this.FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_Percentual);
            }
        }
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_Quantidade {
            get {
                return this.FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_Quantidade);
            }
        }
        private Android.Widget.TextView ovLB_QuantidadeaEntregar {
            get {
                return this.FindViewById<Android.Widget.TextView>(Resource.Id.ovLB_QuantidadeaEntregar);
            }
        }
        public EditarOriginacaoActivity() : 
                base("Originação", "", false, false) {
        }
        
        /// <summary>
        /// The early return skips the layout and every handler when FechandoActivity reports the
        /// screen is closing.
        /// </summary>
        protected override void OnCreate(global::Android.OS.Bundle bundle) {
            base.OnCreate(bundle);
            if (FechandoActivity()) {
                return;
            }
            this.SetContentView(Resource.Layout.origination_edit_act);
            // Convert.ToInt64 throws on a non-numeric extra, so these id extras must hold digits.
            if ((this.Intent.GetStringExtra("idoriginacao").IsNullOrEmpty() == false)) {
                this.originacao.IDOriginacao = global::System.Convert.ToInt64(this.Intent.GetStringExtra("idoriginacao"));
            }
            if ((this.Intent.GetStringExtra("idplanoinsumo").IsNullOrEmpty() == false)) {
                this.originacao.IDPlanoInsumo = global::System.Convert.ToInt64(this.Intent.GetStringExtra("idplanoinsumo"));
            }
            // A silo object is built only when an idsilo extra is present. Its description comes
            // from the descricaosilo extra, which may be null.
            if ((this.Intent.GetStringExtra("idsilo").IsNullOrEmpty() == false)) {
                this.originacao.IDSilo = global::System.Convert.ToInt64(this.Intent.GetStringExtra("idsilo"));
                silo = new CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca.Silo();
                silo.idsilo = this.originacao.IDSilo;
                silo.Descricao = this.Intent.GetStringExtra("descricaosilo");
            }
            if ((this.Intent.GetStringExtra("descricaosilo").IsNullOrEmpty() == false)) {
                this.originacao.DescricaoSilo = this.Intent.GetStringExtra("descricaosilo");
            }
            if ((this.Intent.GetStringExtra("quantidadeaentregar").IsNullOrEmpty() == false)) {
                this.originacao.QuantidadeaEntregar = MobileContext.Instance.ConvertStringToDecimal(this.Intent.GetStringExtra("quantidadeaentregar"));
            }
            if ((this.Intent.GetStringExtra("percentualaentregar").IsNullOrEmpty() == false)) {
                this.originacao.PercentualaEntregar = MobileContext.Instance.ConvertStringToDecimal(this.Intent.GetStringExtra("percentualaentregar"));
            }
            if ((this.Intent.GetStringExtra("total").IsNullOrEmpty() == false)) {
                Total = MobileContext.Instance.ConvertStringToDecimal(this.Intent.GetStringExtra("total"));
            }
            if ((string.IsNullOrEmpty(this.Intent.GetStringExtra("acao")) == false)) {
                acao = this.Intent.GetStringExtra("acao");
            }
            this.ovTXT_Silo.Click += new System.EventHandler(this.ovTXT_Silo_Click);
            this.ovTXT_Percentual.FocusChange += new System.EventHandler<Android.Views.View.FocusChangeEventArgs>(this.ovTXT_Percentual_FocusChange);
            // When the siglasafra extra is missing, null concatenates as empty and the label ends
            // in "()".
            this.ovLB_QuantidadeaEntregar.Text = (("Quantidade a Entregar" + " (") 
                        + (this.Intent.GetStringExtra("siglasafra") + ")"));
            // A non-zero id means an existing record. A new record leaves the inputs blank.
            if ((this.originacao.IDOriginacao != 0)) {
                this.PreencheCampos();
            }
            // FormElements is built from the table after the handlers are attached, and
            // fv.Validate checks it when saving.
            FormElements = el.ItensMenu(ovLL_Originacao, false, false, false);
        }
        
        private void PreencheCampos() {
            this.ovTXT_Silo.Text = this.originacao.DescricaoSilo;
            this.ovTXT_Percentual.Text = this.originacao.PercentualaEntregar.ToPercentual(2, true);
            this.ovTXT_Quantidade.Text = this.originacao.QuantidadeaEntregar.ToNumero(3, true, true, false);
        }
        
        /// <summary>
        /// Runs form validation and then ValidarDados, which may clamp the percentage. Only after
        /// both pass does it read the fields and save. It returns the success flag from the rule
        /// layer and shows that layer's message in either case; an exception is reported, shown,
        /// and answered with false so the screen stays open.
        /// </summary>
        private bool Salvar() {
            try {
                if ((!fv.Validate(FormElements))) {
                    return false;
                }
                if ((!this.ValidarDados())) {
                    return false;
                }
                // Moving focus to the table lets the percentage field's focus-change handler
                // recompute the quantity, if that field held focus, before the values are read.
                ovLL_Originacao.RequestFocus();
                this.originacao.IDSilo = silo.idsilo;
                this.originacao.DescricaoSilo = silo.Descricao;
                // A value that cannot be parsed becomes 0 through GetValueOrDefault.
                this.originacao.PercentualaEntregar = this.ovTXT_Percentual.Text.ToDecimal(null, true).GetValueOrDefault();
                this.originacao.QuantidadeaEntregar = this.ovTXT_Quantidade.Text.ToDecimal(null, true).GetValueOrDefault();
                // The tuple's Item1 is the success flag and Item2 the message shown to the user.
                var result = CRM_Mobile.Data.com.pelnedex.arquitetura.regras.originacao.RegraOriginacao.SalvarOuAtualizar(this.originacao, true);
                DCUtils.MostraMensagem(string.Empty, result.Item2, DCMessagePosition.Bottom);
                return result.Item1;
            }
            catch (System.Exception ex) {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
                return false;
            }
        }
        
        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu) {
            if (FechandoActivity()) {
                return false;
            }
            this.MenuInflater.Inflate(Resource.Menu.ActionBarEditarMenu, menu);
            // The visualize action is always hidden on this screen.
            menu.FindItem(Resource.Id.action_visualize).SetVisible(false);
            menu.FindItem(Resource.Id.action_save).SetVisible(!("consultar".Equals(acao)));
            menu.FindItem(Resource.Id.action_exclude).SetVisible(!("consultar".Equals(acao)));
            return base.OnCreateOptionsMenu(menu);
        }
        
        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item) {
            int id = item.ItemId;
            if ((id == Resource.Id.action_exclude)) {
                // The yes callback deletes the record, shows the returned message, then closes
                // with Result.Ok. The no callback does nothing.
                this.abreConfirmacao(ref this.builder, Resource.Layout.click_confirmation_yes_no, Resource.String.decision_exclude_query, (s1,e1) => {
                    var response = CRM_Mobile.Data.com.pelnedex.arquitetura.regras.originacao.RegraOriginacao.Excluir(this.originacao.IDPlanoInsumo, this.originacao.IDOriginacao, true);
                    DCUtils.MostraMensagem(string.Empty, response.Item2, DCMessagePosition.Bottom);
                    this.SetResult(Result.Ok);
                    this.Finish();
                }, (s1,e1) => {
                }, false, false);
            }
            else if ((id == Resource.Id.action_save)) {
                // The screen closes only when Salvar returns true; otherwise the user stays on the
                // form to correct it.
                if (this.Salvar()) {
                    this.SetResult(Result.Ok);
                    this.Finish();
                }
            }
            return base.OnOptionsItemSelected(item);
        }
        
        /// <summary>
        /// Checks the percentage after clamping it to at most 100. The plan-wide total check
        /// subtracts this record's stored percent and adds the typed one. For example, a total of
        /// 90 with this record stored at 30 and 50 typed gives 90-30+50=110, which is rejected. If
        /// any operand is null, the lifted sum is null and the comparison is false, so the check
        /// passes.
        /// </summary>
        private bool ValidarDados() {
            if ((this.ovTXT_Percentual.Text.ToDecimal(null, true) > 100)) {
                this.ovTXT_Percentual.Text = 100.ToString("F2");
            }
            if ((((this.Intent.GetStringExtra("percentualaentregartotal").ToDecimal(null, true) - this.originacao?.PercentualaEntregar) 
                        + this.ovTXT_Percentual.Text.ToDecimal(null, true)) 
                        > 100)) {
                DCUtils.MostraMensagem(string.Empty, "O percentual distribuído entre os silos não pode ser superior a 100%", DCMessagePosition.Bottom);
                return false;
            }
            // A null parse also makes this comparison false, so only a parsed value of zero or
            // less is rejected here.
            if ((this.ovTXT_Percentual.Text.ToDecimal(null, true) <= 0)) {
                DCUtils.MostraMensagem(Resource.String.validate_null, ("O Percentual a Entregar " + this.GetString(Resource.String.nao_deve_ser_vazio)), DCMessagePosition.Bottom);
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Fires on both gaining and losing focus. It clamps values above 100 to "100.00" and
        /// writes Total * percent / 100 with three decimals. For example, a Total of 1200 at 12.5
        /// gives 150.000.
        /// </summary>
        private void ovTXT_Percentual_FocusChange(object sender, Android.Views.View.FocusChangeEventArgs e) {
            if ((this.ovTXT_Percentual.Text.ToDecimal(null, true) > 100)) {
                this.ovTXT_Percentual.Text = 100.ToString("F2");
            }
            var Percentual = this.ovTXT_Percentual.Text.ToDecimal(null, true).GetValueOrDefault();
            var QuantidadeaEntregar = ((Total * Percentual) 
                        / 100);
            this.ovTXT_Quantidade.Text = QuantidadeaEntregar.ToNumero(3, true, true, false);
        }
        
        /// <summary>
        /// async void: the silo list loads through ExecuteTask only when the cache is null or
        /// empty, and the lambda assigns the field as it returns.
        /// </summary>
        private async void ovTXT_Silo_Click(object sender, System.EventArgs e) {
            if (((listSilos == null) 
                        || (listSilos.Count == 0))) {
                await global::com.pelnedex.crm.utils.DroidUtils.ExecuteTask<List<Silo>>(() => {
                    return listSilos = new CRM.Regras.regras.SiloBO(null, null).GetListDoGrupoEmpresarialContexto(false);
                });
            }
            // Looks up this record's plan in the current atendimento. The plan must be present,
            // since validaSilo is dereferenced on the next line.
            var validaSilo = global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => (s.idPlanoDeInsumo == this.originacao.IDPlanoInsumo)).FirstOrDefault();
            // Removes every silo that already has a non-excluded Originacao on the plan. When
            // editing, that includes this record's own silo.
            listSilos = listSilos.Where(x => (validaSilo.listOriginacao.Any(y => ((y.IDSilo == x.idsilo) 
                                && (y.excluido == false))) == false)).ToList();
            // The picker shows at most 100 silos. A selection replaces both the text and the silo
            // field that Salvar later reads.
            this.abreSeletorPopupLimitado("Silo", listSilos.Take(100).ToList(), (Android.Views.View)sender, (s1,e1) => {
                Silo seleciona = global::com.pelnedex.crm.utils.ObjectTypeHelper.Cast<Silo>(e1.Parent.GetItemAtPosition(e1.Position));
                if ((seleciona != null)) {
                    this.ovTXT_Silo.Text = seleciona.Descricao;
                    silo = new CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca.Silo() {
                            Descricao = seleciona.Descricao,
                            idsilo = seleciona.idsilo
                        };
                }
            }, (string descricao) => {
                // The search is a case-insensitive substring match on Descricao over the filtered
                // list, again capped at 100 results.
                return listSilos.Where(x => x.Descricao.ToUpper().Contains(descricao.ToUpper())).Take(100).ToList();
            });
        }
    }
}
