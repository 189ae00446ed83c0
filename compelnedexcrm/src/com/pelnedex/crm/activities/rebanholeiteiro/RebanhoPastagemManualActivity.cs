/*
 * Drives a screen that creates or edits one year's record of twelve monthly production values for
 * a single pasture product. OnCreate reads the product id and record id from the intent, and
 * PreencherTela either starts a new record (record id -1) or loads the stored one.
 * BloqueiaCamposProdutividade asks PastagemManualBO which month indices may be edited for the
 * chosen year; it locks every other month behind a fixed text. Picking a year from the popup runs
 * that lock again. Confirm validates the form, copies only the unlocked months into
 * _pastagemManual and saves it. Delete first removes the diet records for the same year and then
 * deletes the record.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.rebanholeiteiro
{
    class TipoGrafico
    {
        public int Id { get; set; }
        public string Descricao { get; set; }

        /// <summary>
        /// Returns the description, so a list adapter or popup that shows items by ToString shows
        /// the description text.
        /// </summary>
        public override string ToString()
        {
            return Descricao;
        }
    }

    class CorPorProduto
    {
        public long IdProduto { get; set; }
        public int CodigoCor { get; set; }
    }

    [Activity(Label = "RebanhoPastagemManualActivity", ConfigurationChanges = ActivityConfigChanges.Layout
                                                                             | ActivityConfigChanges.Orientation
                                                                             | ActivityConfigChanges.KeyboardHidden
                                                                             | ActivityConfigChanges.ScreenSize)]
    public class RebanhoPastagemManualActivity : CRMActivity
    {
        /// <summary>
        /// The year that gets saved. It is set when the screen is filled and changed by the year
        /// popup, and AssociaCampos copies it into _pastagemManual.Ano.
        /// </summary>
        private int _anoSelecionado { get; set; }
        /// <summary>
        /// The record being edited, shared by every method here. An IdPastagemProdutoPastagemManual
        /// of -1 marks a new record, and the delete menu, PreencherTela and Salvar all branch on
        /// that value.
        /// </summary>
        private PastagemProdutoPastagemManual _pastagemManual { get; set; } = new PastagemProdutoPastagemManual();
        private long _IdPastagemProduto { get; set; }
        /// <summary>
        /// Month numbers (1 to 12) that the BO allows for the current year. It starts empty, so no
        /// month value is copied into the record until BloqueiaCamposProdutividade has filled it.
        /// </summary>
        private List<int> _camposDesbloqueados = new List<int>();
        private List<int> _listaAno { get; set; }
        /// <summary>
        /// The form and each month field below are looked up with FindViewById on every access.
        /// They are not cached, so they only work after SetContentView has run.
        /// </summary>
        private TableLayout formulario { get { return FindViewById<TableLayout>(Resource.Id.formulario); } }
        private CustomFormEditText ovTXT_Ano { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Ano); } }
        private TextView ovTXT_Consumo_Mes1 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes1); } }
        private TextView ovTXT_Consumo_Mes2 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes2); } }
        private TextView ovTXT_Consumo_Mes3 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes3); } }
        private TextView ovTXT_Consumo_Mes4 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes4); } }
        private TextView ovTXT_Consumo_Mes5 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes5); } }
        private TextView ovTXT_Consumo_Mes6 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes6); } }
        private TextView ovTXT_Consumo_Mes7 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes7); } }
        private TextView ovTXT_Consumo_Mes8 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes8); } }
        private TextView ovTXT_Consumo_Mes9 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes9); } }
        private TextView ovTXT_Consumo_Mes10 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes10); } }
        private TextView ovTXT_Consumo_Mes11 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes11); } }
        private TextView ovTXT_Consumo_Mes12 { get { return FindViewById<TextView>(Resource.Id.ovTXT_Consumo_Mes12); } }

        /// <summary>
        /// Read once when the activity is built, from the current attendance rule. OnCreate passes
        /// the negated value to PrepareValidation.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        private PastagemManualBO _pastagemBO = new PastagemManualBO();

        public RebanhoPastagemManualActivity() : base(2131558999, "")
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            // Both ids arrive as string extras and are parsed with Convert.ToInt64. A missing or
            // empty extra leaves the field unchanged, so a missing record id keeps the entity's
            // default id.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDPASTAGEMPRODUTO")))
                _IdPastagemProduto = Convert.ToInt64(Intent.GetStringExtra("IDPASTAGEMPRODUTO"));

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDPASTAGEMPRODUTOPASTAGEMMANUAL")))
                _pastagemManual.IdPastagemProdutoPastagemManual = Convert.ToInt64(Intent.GetStringExtra("IDPASTAGEMPRODUTOPASTAGEMMANUAL"));

            // The layout must be set before PreencherTela, because the view properties resolve
            // their controls from it.
            SetContentView(Resource.Layout.rebanhopastagemmanualmanutencao);

            PreencherTela();

            // Validation is built after PreencherTela, so the field list covers the form as it
            // stands once it has been filled and locked.
            FormElements = el.ItensMenu(formulario, false, false, false);
            fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo, true);

            // The year click handler is attached last. For an existing record PreencherTela has
            // already disabled the year field, so only new records can change the year.
            ovTXT_Ano.Click += OvTXT_Ano_Click;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_editar_confirmar, menu);
            var menuConfirmar = menu.FindItem(Resource.Id.action_confirmar);
            var menuDeletar = menu.FindItem(Resource.Id.action_deletar);

            menuConfirmar.SetVisible(true);
            // Delete is offered only for a stored record; a new record (id -1) has nothing to
            // delete.
            menuDeletar.SetVisible(_pastagemManual.IdPastagemProdutoPastagemManual != -1);


            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_deletar:
                    // Deletion runs only after the user accepts the confirmation dialog. Result.Ok
                    // is returned to the caller and the screen closes only when Excluir reports
                    // success; otherwise the screen stays open.
                    abreConfirmacao(Resource.String.excluir, Resource.String.excluirRegistro, (s1, e1) =>
                    {
                        if (Excluir())
                        {
                            SetResult(Result.Ok);
                            this.Finish();
                        }
                    }, (s1, e1) => { });
                    break;

                case Resource.Id.action_confirmar:
                    // Saving is posted to the UI thread because Salvar touches views and shows
                    // dialogs. The screen closes with Result.Ok only when Salvar returns true.
                    RunOnUiThread(() =>
                    {
                        if (Salvar())
                        {
                            SetResult(Result.Ok);
                            this.Finish();
                        }
                    });
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Fills the screen from _pastagemManual. The progress dialog is dismissed in finally,
        /// which also covers the early return taken for a new record.
        /// </summary>
        private void PreencherTela()
        {
            var dialogCircular = new TransparentProgressDialog(this, Resource.Style.ProgressBarTheme);
            dialogCircular.Show();

            try
            {

                // New record: show the entity's default year, link the record to the product id
                // from the intent, and lock the months for that year. There is nothing to load
                // from storage.
                if (_pastagemManual.IdPastagemProdutoPastagemManual == -1)
                {
                    ovTXT_Ano.Text = _pastagemManual.Ano.ToString();
                    _anoSelecionado = _pastagemManual.Ano;
                    _pastagemManual.IdPastagemProduto = _IdPastagemProduto;
                    RunOnUiThread(() =>
                    {
                        BloqueiaCamposProdutividade(_pastagemManual.Ano);
                    });
                    return;
                }

                // Existing record: replace the blank entity with the stored one. Its year is
                // fixed, so the year field is disabled.
                _pastagemManual = _pastagemBO.Get(_pastagemManual.IdPastagemProdutoPastagemManual);

                ovTXT_Ano.Enabled = false;
                ovTXT_Ano.Text = _pastagemManual.Ano.ToString();
                _anoSelecionado = _pastagemManual.Ano;

                // Already on the UI thread here, so Android runs this lambda at once. The months
                // are therefore locked and unlocked fields cleared to null before the stored
                // values are written below. In the reverse order the lock would wipe the loaded
                // values.
                RunOnUiThread(() =>
                {
                    BloqueiaCamposProdutividade(_pastagemManual.Ano);
                });

                // Each stored month that is not null is shown with two decimal places and no
                // thousands separator. A null month keeps whatever the lock step left in the
                // field.
                if (_pastagemManual.Producao_Mes1 != null)
                    ovTXT_Consumo_Mes1.Text = _pastagemManual.Producao_Mes1.ToNumero(decDigits: 2, semSeparadorMilhar: true);
                if (_pastagemManual.Producao_Mes2 != null)
                    ovTXT_Consumo_Mes2.Text = _pastagemManual.Producao_Mes2.ToNumero(decDigits: 2, semSeparadorMilhar: true);
                if (_pastagemManual.Producao_Mes3 != null)
                    ovTXT_Consumo_Mes3.Text = _pastagemManual.Producao_Mes3.ToNumero(decDigits: 2, semSeparadorMilhar: true);
                if (_pastagemManual.Producao_Mes4 != null)
                    ovTXT_Consumo_Mes4.Text = _pastagemManual.Producao_Mes4.ToNumero(decDigits: 2, semSeparadorMilhar: true);
                if (_pastagemManual.Producao_Mes5 != null)
                    ovTXT_Consumo_Mes5.Text = _pastagemManual.Producao_Mes5.ToNumero(decDigits: 2, semSeparadorMilhar: true);
                if (_pastagemManual.Producao_Mes6 != null)
                    ovTXT_Consumo_Mes6.Text = _pastagemManual.Producao_Mes6.ToNumero(decDigits: 2, semSeparadorMilhar: true);
                if (_pastagemManual.Producao_Mes7 != null)
                    ovTXT_Consumo_Mes7.Text = _pastagemManual.Producao_Mes7.ToNumero(decDigits: 2, semSeparadorMilhar: true);
                if (_pastagemManual.Producao_Mes8 != null)
                    ovTXT_Consumo_Mes8.Text = _pastagemManual.Producao_Mes8.ToNumero(decDigits: 2, semSeparadorMilhar: true);
                if (_pastagemManual.Producao_Mes9 != null)
                    ovTXT_Consumo_Mes9.Text = _pastagemManual.Producao_Mes9.ToNumero(decDigits: 2, semSeparadorMilhar: true);
                if (_pastagemManual.Producao_Mes10 != null)
                    ovTXT_Consumo_Mes10.Text = _pastagemManual.Producao_Mes10.ToNumero(decDigits: 2, semSeparadorMilhar: true);
                if (_pastagemManual.Producao_Mes11 != null)
                    ovTXT_Consumo_Mes11.Text = _pastagemManual.Producao_Mes11.ToNumero(decDigits: 2, semSeparadorMilhar: true);
                if (_pastagemManual.Producao_Mes12 != null)
                    ovTXT_Consumo_Mes12.Text = _pastagemManual.Producao_Mes12.ToNumero(decDigits: 2, semSeparadorMilhar: true);
            }
            finally
            {
                dialogCircular.Dismiss();
            }
        }

        /// <summary>
        /// Returns true only when validation passes, the year is not already taken by a new record,
        /// and the BO save succeeds. Any exception is logged, shown as a save error and turned into
        /// false, so the screen stays open.
        /// </summary>
        private bool Salvar()
        {
            var dialogCircular = new TransparentProgressDialog(this, Resource.Style.ProgressBarTheme);
            dialogCircular.Show();

            try
            {
                if (!AssociaCampos())
                    return false;

                // The duplicate-year check runs only for new records. An existing record cannot
                // change its year, so it cannot collide with another one.
                if (_pastagemManual.IdPastagemProdutoPastagemManual == -1 && _pastagemBO.PossuiPastagemManualMesmoAno(_pastagemManual.IdPastagemProduto, _pastagemManual.Ano))
                {
                    DroidUtils.MostraMensagem(GetString(Resource.String.PastagemManual_anoDuplicado));
                    return false;
                }

                return _pastagemBO.Salvar(_pastagemManual);
            }
            catch (System.Exception ex)
            {
                DroidUtils.Loga("ERROR|" + ex.Message);
                DroidUtils.MostraMensagem(GetString(Resource.String.erroAoSalvarMensagem));
                return false;
            }
            finally
            {
                dialogCircular.Dismiss();
            }
        }

        /// <summary>
        /// Deletes the diet entries tied to this record's inspection, product and year before
        /// deleting the record itself. The product is looked up by IdPastagemProduto to get the
        /// inspection and product ids. An exception at any step is logged and shown, and the method
        /// returns false.
        /// </summary>
        private bool Excluir()
        {
            try
            {
                PastagemProduto pastagem = PastagemProdutoRepository.Instance.GetPorID(_pastagemManual.IdPastagemProduto);
                new DietaPastagemManualBO().ExcluiPorIdVistoriaProdutoEAno(pastagem.IDVistoriaRebanhoLeiteiro, pastagem.IDProduto, _pastagemManual.Ano);

                return _pastagemBO.Excluir(_pastagemManual.IdPastagemProdutoPastagemManual);
            }
            catch (System.Exception ex)
            {
                DroidUtils.Loga("ERROR|" + ex.Message);
                DroidUtils.MostraMensagem(GetString(Resource.String.erroAoExcluirMensagem));
                return false;
            }
        }

        /// <summary>
        /// The year list is built once, centred on the current year, and reused on later clicks.
        /// </summary>
        private void OvTXT_Ano_Click(object sender, System.EventArgs e)
        {
            if (_listaAno == null)
            {
                _listaAno = this.GeraListaAno(System.DateTime.Now.Year);
            }

            this.RunOnUiThread(() =>
            {
                abreSeletorPopup(
                    GetString(Resource.String.Selecione),
                    _listaAno,
                    (View)sender,
                    (object s1, AdapterView.ItemClickEventArgs e1) =>
                    {
                        // The chosen item is unboxed as int, because the list holds ints. The new
                        // year is shown in the field, and the month locks are rebuilt for it,
                        // which also clears the unlocked month fields.
                        _anoSelecionado = (int)e1.Parent.GetItemAtPosition(e1.Position);
                        ((TextView)sender).Text = _anoSelecionado.ToString();
                        BloqueiaCamposProdutividade(_anoSelecionado);
                    },
                    () => System.DBNull.Value
                );
            });
        }

        /// <summary>
        /// Copies the form into _pastagemManual. It stops with false before changing anything if
        /// validation fails.
        /// </summary>
        private bool AssociaCampos()
        {
            if (!fv.Validate(FormElements))
                return false;

            // Moves focus to the form container before the texts are read, taking focus off the
            // month field being typed into.
            formulario.RequestFocus();

            _pastagemManual.Ano = _anoSelecionado;

            // Only unlocked months are written. A locked month keeps the value already in the
            // entity, which is the loaded value or the new entity's default. Numbers outside 1 to
            // 12 fall through to default and are ignored.
            foreach (var campo in _camposDesbloqueados)
            {
                switch (campo)
                {
                    case 1: _pastagemManual.Producao_Mes1 = ovTXT_Consumo_Mes1.Text.ToDecimal(strictConvert: true); break;
                    case 2: _pastagemManual.Producao_Mes2 = ovTXT_Consumo_Mes2.Text.ToDecimal(strictConvert: true); break;
                    case 3: _pastagemManual.Producao_Mes3 = ovTXT_Consumo_Mes3.Text.ToDecimal(strictConvert: true); break;
                    case 4: _pastagemManual.Producao_Mes4 = ovTXT_Consumo_Mes4.Text.ToDecimal(strictConvert: true); break;
                    case 5: _pastagemManual.Producao_Mes5 = ovTXT_Consumo_Mes5.Text.ToDecimal(strictConvert: true); break;
                    case 6: _pastagemManual.Producao_Mes6 = ovTXT_Consumo_Mes6.Text.ToDecimal(strictConvert: true); break;
                    case 7: _pastagemManual.Producao_Mes7 = ovTXT_Consumo_Mes7.Text.ToDecimal(strictConvert: true); break;
                    case 8: _pastagemManual.Producao_Mes8 = ovTXT_Consumo_Mes8.Text.ToDecimal(strictConvert: true); break;
                    case 9: _pastagemManual.Producao_Mes9 = ovTXT_Consumo_Mes9.Text.ToDecimal(strictConvert: true); break;
                    case 10: _pastagemManual.Producao_Mes10 = ovTXT_Consumo_Mes10.Text.ToDecimal(strictConvert: true); break;
                    case 11: _pastagemManual.Producao_Mes11 = ovTXT_Consumo_Mes11.Text.ToDecimal(strictConvert: true); break;
                    case 12: _pastagemManual.Producao_Mes12 = ovTXT_Consumo_Mes12.Text.ToDecimal(strictConvert: true); break;
                    default:
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Recomputes which months may be edited for Ano. The BO gets the product id, the year,
        /// whether the product has continuous seasonality, and whether the product has a planting
        /// date.
        /// </summary>
        private void BloqueiaCamposProdutividade(int Ano)
        {
            var dialogCircular = new TransparentProgressDialog(this, Resource.Style.ProgressBarTheme);
            dialogCircular.Show();

            try
            {
                var pastagemProduto = PastagemProdutoRepository.Instance.GetPorID(_IdPastagemProduto);
                // The result replaces _camposDesbloqueados, which AssociaCampos later reads to
                // decide which months to save.
                _camposDesbloqueados = _pastagemBO.GetIndiceMesesProduzPastagemManual(_IdPastagemProduto, Ano, _pastagemBO.PossuiSazonalidadeContinuaPorProduto(pastagemProduto.IDProduto), pastagemProduto.DataPlantio != null);

                // First every month is disabled and given the fixed-value text. Then the loop
                // below re-enables the listed months.
                ovTXT_Consumo_Mes1.Enabled = false;
                ovTXT_Consumo_Mes1.Text = GetString(Resource.String.PastagemManual_valorFixo);
                ovTXT_Consumo_Mes2.Enabled = false;
                ovTXT_Consumo_Mes2.Text = GetString(Resource.String.PastagemManual_valorFixo);
                ovTXT_Consumo_Mes3.Enabled = false;
                ovTXT_Consumo_Mes3.Text = GetString(Resource.String.PastagemManual_valorFixo);
                ovTXT_Consumo_Mes3.Enabled = false;
                ovTXT_Consumo_Mes3.Text = GetString(Resource.String.PastagemManual_valorFixo);
                ovTXT_Consumo_Mes4.Enabled = false;
                ovTXT_Consumo_Mes4.Text = GetString(Resource.String.PastagemManual_valorFixo);
                ovTXT_Consumo_Mes5.Enabled = false;
                ovTXT_Consumo_Mes5.Text = GetString(Resource.String.PastagemManual_valorFixo);
                ovTXT_Consumo_Mes6.Enabled = false;
                ovTXT_Consumo_Mes6.Text = GetString(Resource.String.PastagemManual_valorFixo);
                ovTXT_Consumo_Mes7.Enabled = false;
                ovTXT_Consumo_Mes7.Text = GetString(Resource.String.PastagemManual_valorFixo);
                ovTXT_Consumo_Mes8.Enabled = false;
                ovTXT_Consumo_Mes8.Text = GetString(Resource.String.PastagemManual_valorFixo);
                ovTXT_Consumo_Mes9.Enabled = false;
                ovTXT_Consumo_Mes9.Text = GetString(Resource.String.PastagemManual_valorFixo);
                ovTXT_Consumo_Mes10.Enabled = false;
                ovTXT_Consumo_Mes10.Text = GetString(Resource.String.PastagemManual_valorFixo);
                ovTXT_Consumo_Mes11.Enabled = false;
                ovTXT_Consumo_Mes11.Text = GetString(Resource.String.PastagemManual_valorFixo);
                ovTXT_Consumo_Mes12.Enabled = false;
                ovTXT_Consumo_Mes12.Text = GetString(Resource.String.PastagemManual_valorFixo);

                // Each listed month is enabled and its text cleared to null, so a new year starts
                // with empty editable fields. For example, a result of {3, 4} leaves months 3 and
                // 4 empty and editable and the other ten showing the fixed text.
                foreach (var campo in _camposDesbloqueados)
                {
                    switch (campo)
                    {
                        case 1: ovTXT_Consumo_Mes1.Enabled = true; ovTXT_Consumo_Mes1.Text = null; break;
                        case 2: ovTXT_Consumo_Mes2.Enabled = true; ovTXT_Consumo_Mes2.Text = null; break;
                        case 3: ovTXT_Consumo_Mes3.Enabled = true; ovTXT_Consumo_Mes3.Text = null; break;
                        case 4: ovTXT_Consumo_Mes4.Enabled = true; ovTXT_Consumo_Mes4.Text = null; break;
                        case 5: ovTXT_Consumo_Mes5.Enabled = true; ovTXT_Consumo_Mes5.Text = null; break;
                        case 6: ovTXT_Consumo_Mes6.Enabled = true; ovTXT_Consumo_Mes6.Text = null; break;
                        case 7: ovTXT_Consumo_Mes7.Enabled = true; ovTXT_Consumo_Mes7.Text = null; break;
                        case 8: ovTXT_Consumo_Mes8.Enabled = true; ovTXT_Consumo_Mes8.Text = null; break;
                        case 9: ovTXT_Consumo_Mes9.Enabled = true; ovTXT_Consumo_Mes9.Text = null; break;
                        case 10: ovTXT_Consumo_Mes10.Enabled = true; ovTXT_Consumo_Mes10.Text = null; break;
                        case 11: ovTXT_Consumo_Mes11.Enabled = true; ovTXT_Consumo_Mes11.Text = null; break;
                        case 12: ovTXT_Consumo_Mes12.Enabled = true; ovTXT_Consumo_Mes12.Text = null; break;
                        default:
                            break;
                    }
                }
            }
            finally
            {
                dialogCircular.Dismiss();
            }
        }

        /// <summary>
        /// Builds the years from Ano-5 to Ano+5 in ascending order, 11 entries. For example, Ano =
        /// 10 gives 5, 6, ..., 15.
        /// </summary>
        private List<int> GeraListaAno(int Ano)
        {
            var retorno = new List<int>();
            // At i = 0 only Ano is added. Each i from 1 to 5 adds one year below and one above, so
            // the values are unique before sorting.
            for (int i = 0; i <= 5; i++)
            {
                if (i == 0)
                {
                    retorno.Add(Ano);
                }
                else
                {
                    retorno.Add((Ano - i));
                    retorno.Add((Ano + i));
                }
            }

            // Sorting is needed because the loop adds years in the order Ano, Ano-1, Ano+1, Ano-2
            // and so on, not in sequence.
            retorno = retorno.OrderBy(x => x).ToList();

            return retorno;
        }
    }
}
