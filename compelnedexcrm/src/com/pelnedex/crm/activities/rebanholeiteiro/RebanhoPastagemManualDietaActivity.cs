/*
 * Edits one manual pasture diet record for a dairy herd, holding a consumption value for each
 * month of one year. OnCreate reads the record, visit, diet and year ids from the intent, and
 * PreencherTela either starts a new record or loads a stored one. Loading a stored record or
 * picking a pasture runs ScreenControll. ScreenControll sets NumeroAnimais, asks the business
 * object for a month layout, blocks months without production and attaches TextChanged handlers to
 * the open months only. Each handler feeds AtualizaValorDeProducao, which shows the remaining
 * production as consumption times 30 days times the animal count, subtracted from the month's
 * production. Saving validates the form, rejects a month whose total exceeds its production,
 * copies the open months into the record, checks for a duplicate on insert and calls the business
 * object; _ScreenContainer, NumeroAnimais, _ProdutoSelecionado and _Ano must be set by the earlier
 * steps before these run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.rebanholeiteiro
{
    /// <summary>
    /// Registers the screen with Android as an activity; Label is the title Android shows for it
    /// when no other title is set.
    /// </summary>
    [Activity(Label = "RebanhoPastagemManualDietaActivity")]
    public class RebanhoPastagemManualDietaActivity : global::com.pelnedex.crm.activities.CRMActivity
    {
        //listas
        List<Produto> _listProduto;

        //variaveis
        Produto _ProdutoSelecionado { get; set; }
        /// <summary>
        /// Visit id read from the IDVISTORIA extra. It filters the pasture list in
        /// ovTXT_Produto_Click and is passed to GeraScreenContainer; it stays 0 when the extra is
        /// absent.
        /// </summary>
        long _IDVistoria { get; set; }
        /// <summary>
        /// Diet id read from the IDDIETA extra. It is copied into the record only when the record
        /// is new; a stored record keeps its own diet, and ScreenControll reads the record's
        /// IDDieta, not this field.
        /// </summary>
        long _IDDieta { get; set; }
        /// <summary>
        /// Year kept as text. A new record gets it from the ANO extra, a stored one from its row.
        /// ScreenControll and AssociaCampos convert it with Convert.ToInt32 on each use, where null
        /// becomes 0 and non-numeric text throws a FormatException.
        /// </summary>
        string _Ano { get; set; }
        /// <summary>
        /// Animal count set by ScreenControll from the diet's herd. It multiplies every consumption
        /// value in the live label and in the save check; before ScreenControll runs it is 0, which
        /// makes any consumption count as zero.
        /// </summary>
        int NumeroAnimais;

        //classe
        DietaPastagemManual _dietaPastagemManual = new DietaPastagemManual();
        /// <summary>
        /// Month layout returned by GeraScreenContainer: CamposSemProducao and
        /// CamposSemProducaoPastagem list blocked month numbers, and ProducaoValor pairs each open
        /// month (1 to 12) with its production. Each ScreenControll call replaces it, and the
        /// handlers, the consumption check and AssociaCampos all read the current instance.
        /// </summary>
        DietaPastagemManulScreenContainer _ScreenContainer = new DietaPastagemManulScreenContainer();

        //business
        DietaPastagemManualBO _dietaPastagemManualBO = new DietaPastagemManualBO(null, null);

        /// <summary>
        /// Field initializers run when the activity object is constructed, so this flag reflects
        /// RegraAtendimento.atendimento at that moment; OnCreate passes its negation to
        /// PrepareValidation.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo =
            RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        /// <summary>
        /// Hands a base layout and three settings to CRMActivity; OnCreate replaces the content
        /// view with the pasture form right after its early-exit check.
        /// </summary>
        public RebanhoPastagemManualDietaActivity() : base(Resource.Layout.form, "", false, false) { }

        /// <summary>
        /// Each view property runs FindViewById on every access instead of caching the view. They
        /// return null until SetContentView in OnCreate has loaded the pasture form layout.
        /// </summary>
        TableLayout formulario { get { return FindViewById<TableLayout>(Resource.Id.rebanholeiteiroDietaManualForm); } }
        /// <summary>
        /// Pasture field: it is not typed into but opens the pasture popup on click. PreencherTela
        /// disables it for a stored record, so the pasture can only be chosen while the record is
        /// new.
        /// </summary>
        global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_Produto { get { return FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_Produto); } }
        /// <summary>
        /// Shows _Ano; the saved year comes from _Ano itself, so editing this field does not change
        /// the stored year.
        /// </summary>
        global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_Ano { get { return FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_Ano); } }
        /// <summary>
        /// Consumption inputs for months 1 (January) to 12 (December), matching the month names
        /// used by the save check. ScreenControll decides for each one whether it is enabled, its
        /// length filter, its text and whether its TextChanged handler is attached.
        /// </summary>
        TextView ovTXT_Consumo_Mes1 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes1); } }
        TextView ovTXT_Consumo_Mes2 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes2); } }
        TextView ovTXT_Consumo_Mes3 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes3); } }
        TextView ovTXT_Consumo_Mes4 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes4); } }
        TextView ovTXT_Consumo_Mes5 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes5); } }
        TextView ovTXT_Consumo_Mes6 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes6); } }
        TextView ovTXT_Consumo_Mes7 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes7); } }
        TextView ovTXT_Consumo_Mes8 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes8); } }
        TextView ovTXT_Consumo_Mes9 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes9); } }
        TextView ovTXT_Consumo_Mes10 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes10); } }
        TextView ovTXT_Consumo_Mes11 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes11); } }
        TextView ovTXT_Consumo_Mes12 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes12); } }
        /// <summary>
        /// Production labels for months 1 to 12. ScreenControll clears them and writes each open
        /// month's production, floored at zero; AtualizaValorDeProducao later rewrites one label
        /// with what remains after the typed consumption.
        /// </summary>
        TextView ovTXT_Producao_Mes1 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Producao_Mes1); } }
        TextView ovTXT_Producao_Mes2 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Producao_Mes2); } }
        TextView ovTXT_Producao_Mes3 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Producao_Mes3); } }
        TextView ovTXT_Producao_Mes4 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Producao_Mes4); } }
        TextView ovTXT_Producao_Mes5 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Producao_Mes5); } }
        TextView ovTXT_Producao_Mes6 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Producao_Mes6); } }
        TextView ovTXT_Producao_Mes7 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Producao_Mes7); } }
        TextView ovTXT_Producao_Mes8 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Producao_Mes8); } }
        TextView ovTXT_Producao_Mes9 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Producao_Mes9); } }
        TextView ovTXT_Producao_Mes10 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Producao_Mes10); } }
        TextView ovTXT_Producao_Mes11 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Producao_Mes11); } }
        TextView ovTXT_Producao_Mes12 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Producao_Mes12); } }

        /// <summary>
        /// Steps run in a fixed order: base setup, the closing check, the form layout, the intent
        /// extras, the pasture click handler, filling the screen, then validation setup. Running
        /// PreencherTela before the extras would load the wrong record, and running it before
        /// SetContentView would leave every view property null.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            // Android requires the base OnCreate to be called before the activity uses its window.
            base.OnCreate(bundle);

            // Returns before SetContentView and before any extra is read, so nothing below runs
            // for a closing screen.
            if (FechandoActivity()) { return; }

            // Replaces the layout passed to the base constructor; the view properties above all
            // look up ids in this layout.
            SetContentView(Resource.Layout.DietaRebanhoLeiteiroPastagemManualForm);

            // Each extra is read only when present, so a missing id leaves the default in place; a
            // value that is not numeric makes Convert.ToInt64 throw.
            if (!String.IsNullOrEmpty(Intent.GetStringExtra("IDDIETAPASTAGEMMANUAL"))) { _dietaPastagemManual.IdDietaPastagemManual = Convert.ToInt64(Intent.GetStringExtra("IDDIETAPASTAGEMMANUAL")); }
            if (!String.IsNullOrEmpty(Intent.GetStringExtra("IDVISTORIA"))) { _IDVistoria = Convert.ToInt64(Intent.GetStringExtra("IDVISTORIA")); }
            if (!String.IsNullOrEmpty(Intent.GetStringExtra("IDDIETA"))) { _IDDieta = Convert.ToInt64(Intent.GetStringExtra("IDDIETA")); }
            // The year stays as text until it is used, so a value that is not a number only fails
            // later, inside PreencherTela's catch.
            if (!String.IsNullOrEmpty(Intent.GetStringExtra("ANO"))) { _Ano = Intent.GetStringExtra("ANO"); }
            
            // Attached once per activity; every later pasture choice goes through the popup
            // handler and ScreenControll.
            ovTXT_Produto.Click += ovTXT_Produto_Click;

            // Errors while loading are caught inside PreencherTela, so OnCreate goes on to build
            // FormElements and prepare validation, even for a partly filled screen.
            PreencherTela();

            // Form elements are collected after PreencherTela, so validation sees the fields as
            // filled for the loaded record.
            FormElements = el.ItensMenu(formulario, false, false, false);
            // When retroactive editing of the visit is not allowed, the flag passed here makes
            // validation prepare the form in its restricted mode.
            fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo);
        }

        /// <summary>
        /// Fills the screen for the record id taken from the intent. A stored record replaces
        /// _dietaPastagemManual with the row from the business object, rebuilds _ProdutoSelecionado
        /// and _Ano from it, builds the grid and then writes the saved consumption; a new record
        /// only gets its year and diet. Any exception is shown as a centred message.
        /// </summary>
        private void PreencherTela()
        {
            // A progress overlay covers the load; the finally block dismisses it whether or not
            // the load throws.
            var d = new TransparentProgressDialog(this, 2131165882);
            d.Show();

            try
            {
                // -1 marks a new record: only year and diet are taken from the intent, and the
                // grid stays empty until a pasture is picked.
                if (_dietaPastagemManual.IdDietaPastagemManual == -1)
                {
                    // Convert.ToInt32 turns a null _Ano into 0 and throws on text that is not a
                    // number, which the catch below shows as a message.
                    _dietaPastagemManual.Ano = Convert.ToInt32(_Ano);
                    // ScreenControll later finds the herd through this IDDieta, so it must be set
                    // before any pasture is picked.
                    _dietaPastagemManual.IDDieta = _IDDieta;
                }
                else
                {
                    // The record from the business object replaces the field's instance, so
                    // IDDieta, year, pasture and consumption now come from storage rather than
                    // from the intent extras.
                    _dietaPastagemManual = _dietaPastagemManualBO.Get(_dietaPastagemManual.IdDietaPastagemManual);
                    // _ProdutoSelecionado is built from the stored pasture id and description, not
                    // from the pasture list, which stays unloaded here; ScreenControll and
                    // AssociaCampos only read its IDProduto.
                    _ProdutoSelecionado = new Produto();
                    _ProdutoSelecionado.IDProduto = _dietaPastagemManual.IDProduto;
                    _ProdutoSelecionado.Descricao = _dietaPastagemManual.PastagemDescricao;
                    // Overwrites any year from the ANO extra, so a stored record always keeps its
                    // stored year.
                    _Ano = _dietaPastagemManual.Ano.ToString();

                    ovTXT_Produto.Text = _ProdutoSelecionado.Descricao;
                    // The pasture cannot be changed on an existing record.
                    ovTXT_Produto.Enabled = false;

                    // Must run before the saved consumption values are written: ScreenControll
                    // clears every enabled consumption field, and handlers attached there then
                    // recompute the remaining production from the loaded values.
                    ScreenControll();

                    // Null months stay empty; a month without production keeps its label because
                    // no value was saved for it.
                    if (_dietaPastagemManual.Consumo_Mes1 != null) { ovTXT_Consumo_Mes1.Text = ((decimal)_dietaPastagemManual.Consumo_Mes1).ToNumero(); }
                    if (_dietaPastagemManual.Consumo_Mes2 != null) { ovTXT_Consumo_Mes2.Text = ((decimal)_dietaPastagemManual.Consumo_Mes2).ToNumero(); }
                    if (_dietaPastagemManual.Consumo_Mes3 != null) { ovTXT_Consumo_Mes3.Text = ((decimal)_dietaPastagemManual.Consumo_Mes3).ToNumero(); }
                    if (_dietaPastagemManual.Consumo_Mes4 != null) { ovTXT_Consumo_Mes4.Text = ((decimal)_dietaPastagemManual.Consumo_Mes4).ToNumero(); }
                    if (_dietaPastagemManual.Consumo_Mes5 != null) { ovTXT_Consumo_Mes5.Text = ((decimal)_dietaPastagemManual.Consumo_Mes5).ToNumero(); }
                    if (_dietaPastagemManual.Consumo_Mes6 != null) { ovTXT_Consumo_Mes6.Text = ((decimal)_dietaPastagemManual.Consumo_Mes6).ToNumero(); }
                    if (_dietaPastagemManual.Consumo_Mes7 != null) { ovTXT_Consumo_Mes7.Text = ((decimal)_dietaPastagemManual.Consumo_Mes7).ToNumero(); }
                    if (_dietaPastagemManual.Consumo_Mes8 != null) { ovTXT_Consumo_Mes8.Text = ((decimal)_dietaPastagemManual.Consumo_Mes8).ToNumero(); }
                    if (_dietaPastagemManual.Consumo_Mes9 != null) { ovTXT_Consumo_Mes9.Text = ((decimal)_dietaPastagemManual.Consumo_Mes9).ToNumero(); }
                    if (_dietaPastagemManual.Consumo_Mes10 != null) { ovTXT_Consumo_Mes10.Text = ((decimal)_dietaPastagemManual.Consumo_Mes10).ToNumero(); }
                    if (_dietaPastagemManual.Consumo_Mes11 != null) { ovTXT_Consumo_Mes11.Text = ((decimal)_dietaPastagemManual.Consumo_Mes11).ToNumero(); }
                    if (_dietaPastagemManual.Consumo_Mes12 != null) { ovTXT_Consumo_Mes12.Text = ((decimal)_dietaPastagemManual.Consumo_Mes12).ToNumero(); }
                }
                // Runs for both branches, showing the year that AssociaCampos will store.
                ovTXT_Ano.Text = _Ano;
            }
            catch (Exception e)
            {
                // The raw exception message is shown centred, and the screen stays open with
                // whatever was filled before the failure.
                global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(e.Message, GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);
            }
            finally
            {
                d.Dismiss();
            }
        }

        /// <summary>
        /// Inflates mnuFormActivity and makes save and delete visible. When the activity is closing
        /// it returns false before inflating, so no menu is shown.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) { return false; }
            MenuInflater.Inflate(Resource.Menu.mnuFormActivity, menu);

            // Both items are made visible whether or not the record has been stored yet.
            menu.FindItem(Resource.Id.action_salvar).SetVisible(true);
            menu.FindItem(Resource.Id.action_excluir).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Save and delete close the screen with Result.Ok only after their step reports success.
        /// The base handler is called for every item, including after the two handled cases.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_excluir:
                    // Delete asks for confirmation first.
                    abreConfirmacao(Resource.Drawable.ic_trash, Resource.String.str_deseja_realmente_excluir,
                        (s1, e1) =>
                        {
                            //VERIFICA SE É UPDATE OU INSERT
                            if (_dietaPastagemManual.IdDietaPastagemManual == -1)
                            {
                                SetResult(Result.Ok);
                                Finish();
                            }

                            // Excluir returns false on an exception or when the business object
                            // reports failure, and the screen then stays open.
                            if (Excluir())
                            {
                                SetResult(Result.Ok);
                                Finish();
                            }
                        }, (s1, e1) => { });
                    break;
                case Resource.Id.action_salvar:
                    // Salvar shows a dialog and touches views, so it is run on the UI thread.
                    RunOnUiThread(() =>
                    {
                        // On false the screen stays open; which message the user saw depends on
                        // the step of Salvar that failed.
                        if (Salvar())
                        {
                            SetResult(Result.Ok);
                            this.Finish();
                        }
                    });
                    break;
            }

            // The result of the base handler is returned for every item, handled or not.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Opens a popup list of pastures for the tapped field. Repository rows are mapped into
        /// Produto objects holding only id and description, and the chosen item becomes
        /// _ProdutoSelecionado before the grid is rebuilt for it.
        /// </summary>
        private void ovTXT_Produto_Click(object sender, EventArgs e)
        {
            // The pasture list is loaded once per screen and reused on later taps; it is filtered
            // by visit and the record's year.
            if (_listProduto == null)
            {
                // Filtered by _dietaPastagemManual.Ano, which PreencherTela sets for new and
                // stored records alike.
                var listProduto = global::com.pelnedex.crm.arquitetura.repository.produto.PastagemProdutoRepository.Instance.
                GetListProdutoComPastagemManual(_IDVistoria, _dietaPastagemManual.Ano);

                _listProduto = new List<Produto>();

                // The selection handler casts the chosen item back to Produto, so the list must
                // hold Produto objects.
                foreach (var a in listProduto) { _listProduto.Add(new Produto { IDProduto = a.idProduto, Descricao = a.descricao }); }
            }

            // The popup takes the cultura string as its title, the cached list as items and the
            // tapped view as its anchor; the last delegate returns DBNull.Value.
            abreSeletorPopup(Resource.String.cultura,
                               _listProduto,
                               (View)sender,
                               (s1, e1) =>
                               {
                                   // Picking a pasture rebuilds the whole grid, discarding
                                   // consumption typed for the previous pasture.
                                   _ProdutoSelecionado = global::com.pelnedex.crm.utils.ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));
                                   ((TextView)sender).Text = _ProdutoSelecionado.Descricao;

                                   // _ProdutoSelecionado is assigned first because ScreenControll
                                   // passes its IDProduto to GeraScreenContainer. An exception
                                   // from ScreenControll is not caught in this handler.
                                   ScreenControll();
                               },
                               () => { return DBNull.Value; });
        }

        /// <summary>
        /// Each month's handler passes its own month number to AtualizaValorDeProducao. If
        /// ToDecimal returns null for the typed text, .Value throws an InvalidOperationException.
        /// </summary>
        private void OvTXT_Consumo_Mes1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty field is ignored, so erasing a value leaves the last computed remaining
            // production on screen.
            if (e.Text.ToString() != "")
                AtualizaValorDeProducao(1, e.Text.ToString().ToDecimal().Value);
        }
        /// <summary>
        /// Same as the month 1 handler, with month 2; the twelve handlers differ only in that
        /// number, and each is attached only while its month is in ProducaoValor.
        /// </summary>
        private void OvTXT_Consumo_Mes2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.Text.ToString() != "")
                AtualizaValorDeProducao(2, e.Text.ToString().ToDecimal().Value);
        }
        private void OvTXT_Consumo_Mes3_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.Text.ToString() != "")
                AtualizaValorDeProducao(3, e.Text.ToString().ToDecimal().Value);
        }
        private void OvTXT_Consumo_Mes4_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.Text.ToString() != "")
                AtualizaValorDeProducao(4, e.Text.ToString().ToDecimal().Value);
        }
        private void OvTXT_Consumo_Mes5_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.Text.ToString() != "")
                AtualizaValorDeProducao(5, e.Text.ToString().ToDecimal().Value);
        }
        private void OvTXT_Consumo_Mes6_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.Text.ToString() != "")
                AtualizaValorDeProducao(6, e.Text.ToString().ToDecimal().Value);
        }
        private void OvTXT_Consumo_Mes7_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.Text.ToString() != "")
                AtualizaValorDeProducao(7, e.Text.ToString().ToDecimal().Value);
        }
        private void OvTXT_Consumo_Mes8_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.Text.ToString() != "")
                AtualizaValorDeProducao(8, e.Text.ToString().ToDecimal().Value);
        }
        private void OvTXT_Consumo_Mes9_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.Text.ToString() != "")
                AtualizaValorDeProducao(9, e.Text.ToString().ToDecimal().Value);
        }
        private void OvTXT_Consumo_Mes10_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.Text.ToString() != "")
                AtualizaValorDeProducao(10, e.Text.ToString().ToDecimal().Value);
        }
        private void OvTXT_Consumo_Mes11_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.Text.ToString() != "")
                AtualizaValorDeProducao(11, e.Text.ToString().ToDecimal().Value);
        }
        private void OvTXT_Consumo_Mes12_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.Text.ToString() != "")
                AtualizaValorDeProducao(12, e.Text.ToString().ToDecimal().Value);
        }

        /// <summary>
        /// Rebuilds the monthly grid for the selected pasture and year. Runs on load of an existing
        /// record and on every pasture pick, and depends on _ProdutoSelecionado and
        /// _dietaPastagemManual.IDDieta being set before it is called.
        /// </summary>
        private void ScreenControll()
        {
            // There is no catch here. An exception from a repository or the business object lets
            // the finally dismiss the overlay and then reaches the caller: PreencherTela's catch
            // on load, or the popup handler on a pasture pick.
            var d = new TransparentProgressDialog(this, 2131165882);
            d.Show();

            try
            {
                // The diet row tells which herd the animal count is taken from.
                DietaRebanhoLeiteiro dietaRebanhoLeiteiro =
                    DietaRebanhoLeiteiroRepository.Instance.GetPorID(_dietaPastagemManual.IDDieta);

                // Animal count comes from the lactating herd when the diet points to one,
                // otherwise from the whole dairy herd. It feeds every consumption calculation on
                // the screen, so it must be set before any TextChanged handler runs.
                NumeroAnimais =
                    dietaRebanhoLeiteiro.IDRebanhoLactantes == null
                        ? RebanhoLeiteiroRepository.Instance.GetPorID(dietaRebanhoLeiteiro.IDRebanhoLeiteiro)
                            .NumeroAnimais
                        : (int) RebanhoLactantesRepository.Instance
                            .GetPorID((long) dietaRebanhoLeiteiro.IDRebanhoLactantes).NumeroAnimais;

                // The year comes from _Ano, not from the record. The previous container is
                // replaced, so from here on the handlers, the save check and AssociaCampos use
                // this pasture's months.
                _ScreenContainer = _dietaPastagemManualBO.GeraScreenContainer(_IDVistoria,
                    _dietaPastagemManual.IdDietaPastagemManual,
                    _ProdutoSelecionado.IDProduto,
                    Convert.ToInt32(_Ano)
                );

                // Detach all consumption handlers before rewriting field text, so that setting the
                // "no production" labels or clearing fields does not fire AtualizaValorDeProducao.
                // Only months with production get a handler back below, and removing first keeps
                // repeated calls to this method from attaching a handler twice.
                ovTXT_Consumo_Mes1.TextChanged -= OvTXT_Consumo_Mes1_TextChanged;
                ovTXT_Consumo_Mes2.TextChanged -= OvTXT_Consumo_Mes2_TextChanged;
                ovTXT_Consumo_Mes3.TextChanged -= OvTXT_Consumo_Mes3_TextChanged;
                ovTXT_Consumo_Mes4.TextChanged -= OvTXT_Consumo_Mes4_TextChanged;
                ovTXT_Consumo_Mes5.TextChanged -= OvTXT_Consumo_Mes5_TextChanged;
                ovTXT_Consumo_Mes6.TextChanged -= OvTXT_Consumo_Mes6_TextChanged;
                ovTXT_Consumo_Mes7.TextChanged -= OvTXT_Consumo_Mes7_TextChanged;
                ovTXT_Consumo_Mes8.TextChanged -= OvTXT_Consumo_Mes8_TextChanged;
                ovTXT_Consumo_Mes9.TextChanged -= OvTXT_Consumo_Mes9_TextChanged;
                ovTXT_Consumo_Mes10.TextChanged -= OvTXT_Consumo_Mes10_TextChanged;
                ovTXT_Consumo_Mes11.TextChanged -= OvTXT_Consumo_Mes11_TextChanged;
                ovTXT_Consumo_Mes12.TextChanged -= OvTXT_Consumo_Mes12_TextChanged;

                // Months listed here have no pre-pasture; the field is disabled and filled with a
                // label instead of a number.
                foreach (var a in _ScreenContainer.CamposSemProducao)
                {
                    // Month numbers outside 1 to 12 match no case and are skipped.
                    switch (a)
                    {
                        case 1:
                            ovTXT_Consumo_Mes1.Enabled = false;
                            ovTXT_Consumo_Mes1.Text = GetString(Resource.String.semprepastagem);
                            break;
                        case 2:
                            ovTXT_Consumo_Mes2.Enabled = false;
                            ovTXT_Consumo_Mes2.Text = GetString(Resource.String.semprepastagem);
                            break;
                        case 3:
                            ovTXT_Consumo_Mes3.Enabled = false;
                            ovTXT_Consumo_Mes3.Text = GetString(Resource.String.semprepastagem);
                            break;
                        case 4:
                            ovTXT_Consumo_Mes4.Enabled = false;
                            ovTXT_Consumo_Mes4.Text = GetString(Resource.String.semprepastagem);
                            break;
                        case 5:
                            ovTXT_Consumo_Mes5.Enabled = false;
                            ovTXT_Consumo_Mes5.Text = GetString(Resource.String.semprepastagem);
                            break;
                        case 6:
                            ovTXT_Consumo_Mes6.Enabled = false;
                            ovTXT_Consumo_Mes6.Text = GetString(Resource.String.semprepastagem);
                            break;
                        case 7:
                            ovTXT_Consumo_Mes7.Enabled = false;
                            ovTXT_Consumo_Mes7.Text = GetString(Resource.String.semprepastagem);
                            break;
                        case 8:
                            ovTXT_Consumo_Mes8.Enabled = false;
                            ovTXT_Consumo_Mes8.Text = GetString(Resource.String.semprepastagem);
                            break;
                        case 9:
                            ovTXT_Consumo_Mes9.Enabled = false;
                            ovTXT_Consumo_Mes9.Text = GetString(Resource.String.semprepastagem);
                            break;
                        case 10:
                            ovTXT_Consumo_Mes10.Enabled = false;
                            ovTXT_Consumo_Mes10.Text = GetString(Resource.String.semprepastagem);
                            break;
                        case 11:
                            ovTXT_Consumo_Mes11.Enabled = false;
                            ovTXT_Consumo_Mes11.Text = GetString(Resource.String.semprepastagem);
                            break;
                        case 12:
                            ovTXT_Consumo_Mes12.Enabled = false;
                            ovTXT_Consumo_Mes12.Text = GetString(Resource.String.semprepastagem);
                            break;
                    }
                }

                // The length filter is widened to 100 before the label text is written, so the
                // longer "no pasture production" label is not cut off by the 10-character limit
                // set for numeric months.
                foreach (var a in _ScreenContainer.CamposSemProducaoPastagem)
                {
                    // A month listed in both blocked lists ends up with this loop's label and
                    // wider filter, because this loop runs after the first one.
                    switch (a)
                    {
                        case 1:
                            ovTXT_Consumo_Mes1.Enabled = false;
                            ovTXT_Consumo_Mes1.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(100) });
                            ovTXT_Consumo_Mes1.Text = GetString(Resource.String.semproducaopastagem);
                            break;
                        case 2:
                            ovTXT_Consumo_Mes2.Enabled = false;
                            ovTXT_Consumo_Mes2.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(100) });
                            ovTXT_Consumo_Mes2.Text = GetString(Resource.String.semproducaopastagem);
                            break;
                        case 3:
                            ovTXT_Consumo_Mes3.Enabled = false;
                            ovTXT_Consumo_Mes3.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(100) });
                            ovTXT_Consumo_Mes3.Text = GetString(Resource.String.semproducaopastagem);
                            break;
                        case 4:
                            ovTXT_Consumo_Mes4.Enabled = false;
                            ovTXT_Consumo_Mes4.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(100) });
                            ovTXT_Consumo_Mes4.Text = GetString(Resource.String.semproducaopastagem);
                            break;
                        case 5:
                            ovTXT_Consumo_Mes5.Enabled = false;
                            ovTXT_Consumo_Mes5.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(100) });
                            ovTXT_Consumo_Mes5.Text = GetString(Resource.String.semproducaopastagem);
                            break;
                        case 6:
                            ovTXT_Consumo_Mes6.Enabled = false;
                            ovTXT_Consumo_Mes6.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(100) });
                            ovTXT_Consumo_Mes6.Text = GetString(Resource.String.semproducaopastagem);
                            break;
                        case 7:
                            ovTXT_Consumo_Mes7.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(100) });
                            ovTXT_Consumo_Mes7.Enabled = false;
                            ovTXT_Consumo_Mes7.Text = GetString(Resource.String.semproducaopastagem);
                            break;
                        case 8:
                            ovTXT_Consumo_Mes8.Enabled = false;
                            ovTXT_Consumo_Mes8.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(100) });
                            ovTXT_Consumo_Mes8.Text = GetString(Resource.String.semproducaopastagem);
                            break;
                        case 9:
                            ovTXT_Consumo_Mes9.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(100) });
                            ovTXT_Consumo_Mes9.Enabled = false;
                            ovTXT_Consumo_Mes9.Text = GetString(Resource.String.semproducaopastagem);
                            break;
                        case 10:
                            ovTXT_Consumo_Mes10.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(100) });
                            ovTXT_Consumo_Mes10.Enabled = false;
                            ovTXT_Consumo_Mes10.Text = GetString(Resource.String.semproducaopastagem);
                            break;
                        case 11:
                            ovTXT_Consumo_Mes11.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(100) });
                            ovTXT_Consumo_Mes11.Enabled = false;
                            ovTXT_Consumo_Mes11.Text = GetString(Resource.String.semproducaopastagem);
                            break;
                        case 12:
                            ovTXT_Consumo_Mes12.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(100) });
                            ovTXT_Consumo_Mes12.Enabled = false;
                            ovTXT_Consumo_Mes12.Text = GetString(Resource.String.semproducaopastagem);
                            break;
                    }
                }

                // Clear every production label first so months missing from ProducaoValor show
                // nothing instead of a value left from a previously selected pasture.
                ovTXT_Producao_Mes1.Text = null;
                ovTXT_Producao_Mes2.Text = null;
                ovTXT_Producao_Mes3.Text = null;
                ovTXT_Producao_Mes4.Text = null;
                ovTXT_Producao_Mes5.Text = null;
                ovTXT_Producao_Mes6.Text = null;
                ovTXT_Producao_Mes7.Text = null;
                ovTXT_Producao_Mes8.Text = null;
                ovTXT_Producao_Mes9.Text = null;
                ovTXT_Producao_Mes10.Text = null;
                ovTXT_Producao_Mes11.Text = null;
                ovTXT_Producao_Mes12.Text = null;

                // A month in ProducaoValor is editable even if an earlier loop had disabled it,
                // because this loop runs last and re-enables it.
                foreach (var a in _ScreenContainer.ProducaoValor)
                {
                    // A key outside 1 to 12 matches no case, so no label is written and no field
                    // changes state for it.
                    switch (a.Key)
                    {
                        case 1:
                            // A negative stored production is shown as zero.
                            ovTXT_Producao_Mes1.Text = a.Value < 0m //SE NÃO VAI PRODUÇÃO DELE SE NÃO PRODUÇÃO PRETERIDA MENOR QUE 0
                                ? Math.Round(0m, 2).ToNumero()
                                : a.Value.ToNumero();

                            // Restores the numeric input length after a possible 100-character
                            // label filter, re-enables the field and clears it before the handler
                            // is attached, so clearing does not trigger a recalculation.
                            ovTXT_Consumo_Mes1.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(10) });
                            ovTXT_Consumo_Mes1.Enabled = true;
                            ovTXT_Consumo_Mes1.Text = null;
                            ovTXT_Consumo_Mes1.TextChanged += OvTXT_Consumo_Mes1_TextChanged;
                            break;
                        case 2:
                            // Same steps as month 1: a stored production of -150 is shown as 0 and
                            // one of 4200 as 4200, both through ToNumero.
                            ovTXT_Producao_Mes2.Text = a.Value < 0m
                                ? Math.Round(0m, 2).ToNumero()
                                : a.Value.ToNumero();

                            ovTXT_Consumo_Mes2.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(10) });
                            ovTXT_Consumo_Mes2.Enabled = true;
                            ovTXT_Consumo_Mes2.Text = null;
                            ovTXT_Consumo_Mes2.TextChanged += OvTXT_Consumo_Mes2_TextChanged;
                            break;
                        case 3:
                            ovTXT_Producao_Mes3.Text = a.Value < 0m
                                ? Math.Round(0m, 2).ToNumero()
                                : a.Value.ToNumero();

                            ovTXT_Consumo_Mes3.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(10) });
                            ovTXT_Consumo_Mes3.Enabled = true;
                            ovTXT_Consumo_Mes3.Text = null;
                            ovTXT_Consumo_Mes3.TextChanged += OvTXT_Consumo_Mes3_TextChanged;
                            break;
                        case 4:
                            ovTXT_Producao_Mes4.Text = a.Value < 0m
                                ? Math.Round(0m, 2).ToNumero()
                                : a.Value.ToNumero();

                            ovTXT_Consumo_Mes4.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(10) });
                            ovTXT_Consumo_Mes4.Enabled = true;
                            ovTXT_Consumo_Mes4.Text = null;
                            ovTXT_Consumo_Mes4.TextChanged += OvTXT_Consumo_Mes4_TextChanged;
                            break;
                        case 5:
                            ovTXT_Producao_Mes5.Text = a.Value < 0m
                                ? Math.Round(0m, 2).ToNumero()
                                : a.Value.ToNumero();

                            ovTXT_Consumo_Mes5.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(10) });
                            ovTXT_Consumo_Mes5.Enabled = true;
                            ovTXT_Consumo_Mes5.Text = null;
                            ovTXT_Consumo_Mes5.TextChanged += OvTXT_Consumo_Mes5_TextChanged;
                            break;
                        case 6:
                            ovTXT_Producao_Mes6.Text = a.Value < 0m
                                ? Math.Round(0m, 2).ToNumero()
                                : a.Value.ToNumero();

                            ovTXT_Consumo_Mes6.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(10) });
                            ovTXT_Consumo_Mes6.Enabled = true;
                            ovTXT_Consumo_Mes6.Text = null;
                            ovTXT_Consumo_Mes6.TextChanged += OvTXT_Consumo_Mes6_TextChanged;
                            break;
                        case 7:
                            ovTXT_Producao_Mes7.Text = a.Value < 0m
                                ? Math.Round(0m, 2).ToNumero()
                                : a.Value.ToNumero();

                            ovTXT_Consumo_Mes7.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(10) });
                            ovTXT_Consumo_Mes7.Enabled = true;
                            ovTXT_Consumo_Mes7.Text = null;
                            ovTXT_Consumo_Mes7.TextChanged += OvTXT_Consumo_Mes7_TextChanged;
                            break;
                        case 8:
                            ovTXT_Producao_Mes8.Text = a.Value < 0m
                                ? Math.Round(0m, 2).ToNumero()
                                : a.Value.ToNumero();

                            ovTXT_Consumo_Mes8.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(10) });
                            ovTXT_Consumo_Mes8.Enabled = true;
                            ovTXT_Consumo_Mes8.Text = null;
                            ovTXT_Consumo_Mes8.TextChanged += OvTXT_Consumo_Mes8_TextChanged;
                            break;
                        case 9:
                            ovTXT_Producao_Mes9.Text = a.Value < 0m
                                ? Math.Round(0m, 2).ToNumero()
                                : a.Value.ToNumero();

                            ovTXT_Consumo_Mes9.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(10) });
                            ovTXT_Consumo_Mes9.Enabled = true;
                            ovTXT_Consumo_Mes9.Text = null;
                            ovTXT_Consumo_Mes9.TextChanged += OvTXT_Consumo_Mes9_TextChanged;
                            break;
                        case 10:
                            ovTXT_Producao_Mes10.Text = a.Value < 0m
                                ? Math.Round(0m, 2).ToNumero()
                                : a.Value.ToNumero();

                            ovTXT_Consumo_Mes10.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(10) });
                            ovTXT_Consumo_Mes10.Enabled = true;
                            ovTXT_Consumo_Mes10.Text = null;
                            ovTXT_Consumo_Mes10.TextChanged += OvTXT_Consumo_Mes10_TextChanged;
                            break;
                        case 11:
                            ovTXT_Producao_Mes11.Text = a.Value < 0m
                                ? Math.Round(0m, 2).ToNumero()
                                : a.Value.ToNumero();

                            ovTXT_Consumo_Mes11.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(10) });
                            ovTXT_Consumo_Mes11.Enabled = true;
                            ovTXT_Consumo_Mes11.Text = null;
                            ovTXT_Consumo_Mes11.TextChanged += OvTXT_Consumo_Mes11_TextChanged;
                            break;
                        case 12:
                            ovTXT_Producao_Mes12.Text = a.Value < 0m
                                ? Math.Round(0m, 2).ToNumero()
                                : a.Value.ToNumero();

                            ovTXT_Consumo_Mes12.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(10) });
                            ovTXT_Consumo_Mes12.Enabled = true;
                            ovTXT_Consumo_Mes12.Text = null;
                            ovTXT_Consumo_Mes12.TextChanged += OvTXT_Consumo_Mes12_TextChanged;
                            break;
                    }
                }
            }
            finally
            {
                // Dismissed even when a lookup throws, before the exception leaves the method.
                d.Dismiss();
            }
        }
        
        /// <summary>
        /// Recomputes one month's remaining-production label from the typed consumption. It reads
        /// the month's base value from _ScreenContainer.ProducaoValor each time, so successive
        /// edits never compound. First() throws if the month has no entry, so it must only be
        /// reached through handlers that ScreenControll attached for months present in
        /// ProducaoValor.
        /// </summary>
        private void AtualizaValorDeProducao(int IndiceCampo, decimal Valor)
        {
            // IndiceCampo selects the label; a number outside 1 to 12 leaves every label
            // unchanged.
            switch (IndiceCampo)
            {
                case 1:
                    // Remaining production = month's production minus Valor * 30 * NumeroAnimais,
                    // floored at zero. Example: production 9000, consumption 2.5, 40 animals gives
                    // 9000 - 2.5*30*40 = 9000 - 3000 = 6000; consumption 10 would give 9000 -
                    // 12000, which is shown as 0.
                    ovTXT_Producao_Mes1.Text = (((_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)) < 0 //SE NÃO VAI PRODUÇÃO DELE SE NÃO PRODUÇÃO PRETERIDA MENOR QUE 0
                                    ? Math.Round(0m, 2)
                                    : (_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)
                        ).ToNumero();
                    break;
                case 2:
                    // Same formula for month 2. A result of exactly 0 is not below zero, so it
                    // takes the second branch: production 3000, consumption 2.5 and 40 animals
                    // give 3000 - 3000 = 0.
                    ovTXT_Producao_Mes2.Text = (((_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)) < 0
                                    ? Math.Round(0m, 2)
                                    : (_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)
                        ).ToNumero();
                    break;
                case 3:
                    ovTXT_Producao_Mes3.Text = (((_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)) < 0
                                    ? Math.Round(0m, 2)
                                    : (_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)
                        ).ToNumero();
                    break;
                case 4:
                    ovTXT_Producao_Mes4.Text = (((_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)) < 0
                                    ? Math.Round(0m, 2)
                                    : (_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)
                        ).ToNumero();
                    break;
                case 5:
                    ovTXT_Producao_Mes5.Text = (((_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)) < 0
                                    ? Math.Round(0m, 2)
                                    : (_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)
                        ).ToNumero();
                    break;
                case 6:
                    ovTXT_Producao_Mes6.Text = (((_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)) < 0
                                    ? Math.Round(0m, 2)
                                    : (_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)
                        ).ToNumero();
                    break;
                case 7:
                    ovTXT_Producao_Mes7.Text = (((_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)) < 0
                                    ? Math.Round(0m, 2)
                                    : (_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)
                        ).ToNumero();
                    break;
                case 8:
                    ovTXT_Producao_Mes8.Text = (((_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)) < 0
                                    ? Math.Round(0m, 2)
                                    : (_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)
                        ).ToNumero();
                    break;
                case 9:
                    ovTXT_Producao_Mes9.Text = (((_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)) < 0
                                    ? Math.Round(0m, 2)
                                    : (_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)
                        ).ToNumero();
                    break;
                case 10:
                    ovTXT_Producao_Mes10.Text = (((_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)) < 0
                                    ? Math.Round(0m, 2)
                                    : (_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)
                        ).ToNumero();
                    break;
                case 11:
                    ovTXT_Producao_Mes11.Text = (((_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)) < 0
                                    ? Math.Round(0m, 2)
                                    : (_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)
                        ).ToNumero();
                    break;
                case 12:
                    // Month 12. With NumeroAnimais still 0, the typed consumption has no effect
                    // and the label shows the month's production, floored at zero.
                    ovTXT_Producao_Mes12.Text = (((_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)) < 0
                                    ? Math.Round(0m, 2)
                                    : (_ScreenContainer.ProducaoValor.Where(a => a.Key == IndiceCampo).First().Value) -
                        ((Valor * 30m) * NumeroAnimais)
                        ).ToNumero();
                    break;
            }
        }
        
        /// <summary>
        /// Runs validation and copy, the duplicate check and the save in that order under a
        /// progress overlay. It returns the business object's result; an earlier rejection or any
        /// exception returns false, and the overlay is dismissed on every path.
        /// </summary>
        private bool Salvar()
        {
            var d = new TransparentProgressDialog(this, 2131165882);
            d.Show();

            try
            {
                // Validation and copying the fields into the record must both succeed before the
                // duplicate check and the save.
                if (!AssociaCampos()) { return false; }

                // Only a new record is checked for an existing entry with the same diet, pasture
                // and year; updates skip this check.
                if (_dietaPastagemManual.IdDietaPastagemManual == -1 && //SE FOR INCLUIR
                _dietaPastagemManualBO.PossuiPastagemManualMesmoAno(_dietaPastagemManual.IDDieta, _dietaPastagemManual.IDProduto, _dietaPastagemManual.Ano))
                {
                    global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(GetString(Resource.String.dietapastagemprodutodiferente), GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);
                    // Returns before the business object is called, so nothing is written and the
                    // screen stays open.
                    return false;
                }

                // Exceptions are logged and shown as a generic save error; the caller closes the
                // screen only on true.
                return _dietaPastagemManualBO.Salvar(_dietaPastagemManual);
            }catch(Exception e)
            {
                // The exception text is logged with an ERROR| prefix, while the user only sees the
                // generic save message.
                global::com.pelnedex.crm.utils.DroidUtils.Loga("ERROR|" + e.Message);
                global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(GetString(Resource.String.salvarerro), GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);
                return false;
            }
            finally
            {
                d.Dismiss();
            }
        }

        /// <summary>
        /// Deletes by the record's current id. Unlike Salvar, it shows no progress overlay and runs
        /// no validation; it is only called from the delete confirmation.
        /// </summary>
        private bool Excluir()
        {
            try
            {
                // Any exception is turned into false with an error message, so the screen stays
                // open.
                return _dietaPastagemManualBO.Excluir(_dietaPastagemManual.IdDietaPastagemManual);
            }
            catch (Exception e)
            {
                // Logs in the same format as Salvar and shows the delete error string.
                global::com.pelnedex.crm.utils.DroidUtils.Loga("ERROR|" + e.Message);
                global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(GetString(Resource.String.excluirerro), GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);
                return false;
            }
        }

        /// <summary>
        /// Validates the form and the consumption totals, then copies year, pasture and open-month
        /// consumption into _dietaPastagemManual. Both checks run before any write, so a false
        /// result leaves the record as it was.
        /// </summary>
        private bool AssociaCampos()
        {
            // Runs the validation prepared in OnCreate over the FormElements collected there.
            if (!fv.Validate(FormElements)) { return false; }

            // Moves focus away from the edited field before the consumption check runs.
            formulario.RequestFocus();

            // The consumption check reads the fields directly, so it can run before their values
            // are copied into the record.
            if (!ValidaConsumoMaiorQueProducao()) { return false; }

            // Year and pasture are copied from screen state, not from the fields.
            _dietaPastagemManual.Ano = Convert.ToInt32(_Ano);
            // If no pasture has been picked, _ProdutoSelecionado is null and reading it throws;
            // Salvar catches that and shows its generic save error.
            _dietaPastagemManual.IDProduto = _ProdutoSelecionado.IDProduto;

            // Only months with production are written; the other months keep whatever value the
            // record already had. An empty field is converted by ToDecimal.
            foreach (var a in _ScreenContainer.ProducaoValor)
            {
                switch (a.Key)
                {
                    case 1:
                        _dietaPastagemManual.Consumo_Mes1 = ovTXT_Consumo_Mes1.Text.ToDecimal();
                        break;
                    case 2:
                        _dietaPastagemManual.Consumo_Mes2 = ovTXT_Consumo_Mes2.Text.ToDecimal();
                        break;
                    case 3:
                        _dietaPastagemManual.Consumo_Mes3 = ovTXT_Consumo_Mes3.Text.ToDecimal();
                        break;
                    case 4:
                        _dietaPastagemManual.Consumo_Mes4 = ovTXT_Consumo_Mes4.Text.ToDecimal();
                        break;
                    case 5:
                        _dietaPastagemManual.Consumo_Mes5 = ovTXT_Consumo_Mes5.Text.ToDecimal();
                        break;
                    case 6:
                        _dietaPastagemManual.Consumo_Mes6 = ovTXT_Consumo_Mes6.Text.ToDecimal();
                        break;
                    case 7:
                        _dietaPastagemManual.Consumo_Mes7 = ovTXT_Consumo_Mes7.Text.ToDecimal();
                        break;
                    case 8:
                        _dietaPastagemManual.Consumo_Mes8 = ovTXT_Consumo_Mes8.Text.ToDecimal();
                        break;
                    case 9:
                        _dietaPastagemManual.Consumo_Mes9 = ovTXT_Consumo_Mes9.Text.ToDecimal();
                        break;
                    case 10:
                        _dietaPastagemManual.Consumo_Mes10 = ovTXT_Consumo_Mes10.Text.ToDecimal();
                        break;
                    case 11:
                        _dietaPastagemManual.Consumo_Mes11 = ovTXT_Consumo_Mes11.Text.ToDecimal();
                        break;
                    case 12:
                        _dietaPastagemManual.Consumo_Mes12 = ovTXT_Consumo_Mes12.Text.ToDecimal();
                        break;
                }
            }
            
            // The record now holds year, pasture and each open month's consumption, ready for the
            // duplicate check and save in Salvar.
            return true;
        }
        
        /// <summary>
        /// Stops at the first month whose monthly total exceeds production, so only one month is
        /// reported per save attempt. Only months keyed in ProducaoValor are checked; blocked
        /// months are skipped.
        /// </summary>
        private bool ValidaConsumoMaiorQueProducao()
        {
            // Every month is treated as 30 days here and in AtualizaValorDeProducao; changing one
            // without the other makes the live label disagree with this check.
            var numerodedias = 30;

            // Months are checked in the order ProducaoValor yields them, so the month reported is
            // the first failing one in that order.
            foreach (var a in _ScreenContainer.ProducaoValor)
            {
                switch (a.Key)
                {
                    // If ToDecimal gives null for a blank field, the lifted multiplication is null
                    // and the comparison with a.Value is false, so a blank month passes.
                    case 1:
                        // Same formula as the live label: consumption per animal per day times 30
                        // days times NumeroAnimais, compared against the month's full production,
                        // not the remaining value shown on screen. Example: 3 * 30 * 40 = 3600
                        // against production 3000 fails, and January gets focus.
                        if (((ovTXT_Consumo_Mes1.Text.ToDecimal() * numerodedias) * NumeroAnimais) > a.Value)
                        {
                            // The failing field receives focus, and the message names its month,
                            // here January.
                            ovTXT_Consumo_Mes1.RequestFocus();
                            global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(String.Format(GetString(Resource.String.mesnaopodesermaiorqueutilizacao), GetString(Resource.String.janeiro)),
                                GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);
                            return false;
                        }
                        break;
                    case 2:
                        // Month 2. The test is strictly greater, so equal totals pass: 2.5 * 30 *
                        // 40 = 3000 against a production of 3000 is accepted.
                        if (((ovTXT_Consumo_Mes2.Text.ToDecimal() * numerodedias) * NumeroAnimais) > a.Value)
                        {
                            ovTXT_Consumo_Mes2.RequestFocus();
                            global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(String.Format(GetString(Resource.String.mesnaopodesermaiorqueutilizacao), GetString(Resource.String.fevereiro)),
                                GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);
                            return false;
                        }
                        break;
                    case 3:
                        if (((ovTXT_Consumo_Mes3.Text.ToDecimal() * numerodedias) * NumeroAnimais) > a.Value)
                        {
                            ovTXT_Consumo_Mes3.RequestFocus();
                            global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(String.Format(GetString(Resource.String.mesnaopodesermaiorqueutilizacao), GetString(Resource.String.marco)),
                                GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);
                            return false;
                        }
                        break;
                    case 4:
                        if (((ovTXT_Consumo_Mes4.Text.ToDecimal() * numerodedias) * NumeroAnimais) > a.Value)
                        {
                            ovTXT_Consumo_Mes4.RequestFocus();
                            global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(String.Format(GetString(Resource.String.mesnaopodesermaiorqueutilizacao), GetString(Resource.String.abril)),
                                GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);
                            return false;
                        }
                        break;
                    case 5:
                        if (((ovTXT_Consumo_Mes5.Text.ToDecimal() * numerodedias) * NumeroAnimais) > a.Value)
                        {
                            ovTXT_Consumo_Mes5.RequestFocus();
                            global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(String.Format(GetString(Resource.String.mesnaopodesermaiorqueutilizacao), GetString(Resource.String.maio)),
                                GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);
                            return false;
                        }
                        break;
                    case 6:
                        if (((ovTXT_Consumo_Mes6.Text.ToDecimal() * numerodedias) * NumeroAnimais) > a.Value)
                        {
                            ovTXT_Consumo_Mes6.RequestFocus();
                            global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(String.Format(GetString(Resource.String.mesnaopodesermaiorqueutilizacao), GetString(Resource.String.junho)),
                                GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);
                            return false;
                        }
                        break;
                    case 7:
                        if (((ovTXT_Consumo_Mes7.Text.ToDecimal() * numerodedias) * NumeroAnimais) > a.Value)
                        {
                            ovTXT_Consumo_Mes7.RequestFocus();
                            global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(String.Format(GetString(Resource.String.mesnaopodesermaiorqueutilizacao), GetString(Resource.String.julho)),
                                GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);
                            return false;
                        }
                        break;
                    case 8:
                        if (((ovTXT_Consumo_Mes8.Text.ToDecimal() * numerodedias) * NumeroAnimais) > a.Value)
                        {
                            ovTXT_Consumo_Mes8.RequestFocus();
                            global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(String.Format(GetString(Resource.String.mesnaopodesermaiorqueutilizacao), GetString(Resource.String.agosto)),
                                GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);
                            return false;
                        }
                        break;
                    case 9:
                        if (((ovTXT_Consumo_Mes9.Text.ToDecimal() * numerodedias) * NumeroAnimais) > a.Value)
                        {
                            ovTXT_Consumo_Mes9.RequestFocus();
                            global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(String.Format(GetString(Resource.String.mesnaopodesermaiorqueutilizacao), GetString(Resource.String.setembro)),
                                GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);
                            return false;
                        }
                        break;
                    case 10:
                        if (((ovTXT_Consumo_Mes10.Text.ToDecimal() * numerodedias) * NumeroAnimais) > a.Value)
                        {
                            ovTXT_Consumo_Mes10.RequestFocus();
                            global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(String.Format(GetString(Resource.String.mesnaopodesermaiorqueutilizacao), GetString(Resource.String.outubro)),
                                GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);
                            return false;
                        }
                        break;
                    case 11:
                        if (((ovTXT_Consumo_Mes11.Text.ToDecimal() * numerodedias) * NumeroAnimais) > a.Value)
                        {
                            ovTXT_Consumo_Mes11.RequestFocus();
                            global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(String.Format(GetString(Resource.String.mesnaopodesermaiorqueutilizacao), GetString(Resource.String.novembro)),
                                GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);
                            return false;
                        }
                        break;
                    case 12:
                        // Month 12, the last case; a key outside 1 to 12 matches no case and is
                        // not checked.
                        if (((ovTXT_Consumo_Mes12.Text.ToDecimal() * numerodedias) * NumeroAnimais) > a.Value)
                        {
                            ovTXT_Consumo_Mes12.RequestFocus();
                            global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(String.Format(GetString(Resource.String.mesnaopodesermaiorqueutilizacao), GetString(Resource.String.dezembro)),
                                GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);
                            return false;
                        }
                        break;
                }
            }

            // Also true when ProducaoValor is empty, since the loop then compares nothing.
            return true;
        }
    }
}
