/*
 * Edits one crop entry of a crop tracking record: percent planted, percent harvested, productivity
 * and a note. The tracking id and, for an existing entry, the entry id arrive as string extras.
 * When both ids are non-zero, the entry is loaded and the crop picker is locked. Otherwise the
 * user picks a crop from a popup, which also prefills the figures from that crop's latest
 * tracking. Saving validates the form, copies the fields into the entity only when AlterouRegistro
 * reports a change, and writes through the repository; deleting asks for confirmation first.
 * Either success sets Result.Ok and closes the screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.acompanhamentosafra;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.acompanhamentosafra;
using com.pelnedex.crm.contracts.safra;
using com.pelnedex.crm.domain.acompanhamentosafra;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.utils;

using System;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.repository.safra;

namespace com.pelnedex.crm.activities.acompanhamentosafra
{
    /// <summary>
    /// ConfigurationChanges keeps the activity alive on rotation and screen-size changes, so the
    /// loaded entity and typed values are not rebuilt.
    /// </summary>
    [Activity(Label = "SafraDoAcompanhamentoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SafraDoAcompanhamentoActivity : CRMActivity
    {
        private TableLayout ovTBL_Parent => FindViewById<TableLayout>(Resource.Id.sa_TBL_Parent);
        /// <summary>
        /// Declared as TextView but looked up as EditText; the picker handler casts the sender back
        /// to TextView.
        /// </summary>
        private TextView ovTXT_Safra => FindViewById<EditText>(Resource.Id.sa_ovTXT_Safra);
        /// <summary>
        /// Holds the chosen crop id as text; the picker's clear action sets it to 0, and
        /// AlterouRegistro and SalvarOuAtualizar parse it back.
        /// </summary>
        private EditText ovTXT_IDSafra => FindViewById<EditText>(Resource.Id.sa_ovTXT_IDSafra);
        private EditText ovTXT_Percentualplantio => FindViewById<EditText>(Resource.Id.ovTXT_Percentualplantio);
        private EditText ovTXT_Percentualcolheita => FindViewById<EditText>(Resource.Id.ovTXT_Percentualcolheita);
        private EditText ovTXT_Produtividade => FindViewById<EditText>(Resource.Id.ovTXT_Produtividade);
        private EditText ovTXT_Observacao => FindViewById<EditText>(Resource.Id.ovTXT_Observacao);
        private TextView ovLBL_Produtividade => FindViewById<TextView>(Resource.Id.ovLBL_Produtividade);

        private ISafraDoAcompanhamentoRepository safraDoAcompanhamentoRep = SafraDoAcompanhamentoRepository.Instance;
        private ISafraRepository safraRep = SafraRepository.Instance;
        /// <summary>
        /// Starts as a blank entity with id 0, which AlterouRegistro and the menu treat as a new
        /// entry until PreencheDados replaces it.
        /// </summary>
        SafraDoAcompanhamento safraDoAcompanhamento = new SafraDoAcompanhamento();
        List<Safra> safraList;
        /// <summary>
        /// Crop whose unit abbreviation feeds the productivity label, set by PreencheDados or by
        /// the picker.
        /// </summary>
        Safra safra;
        private long idSafraDoAcompanhamento;
        private long idAcompanhamentoSafra;
        private long? idSafraDoAcompanhamentoAnterior;
        List<Safra> listSelectorSafra = new List<Safra>();
        public SafraDoAcompanhamentoActivity() : base(Resource.String.titulo_safra_do_acompanhamento, "", false, false)
        {

        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.SafraDoAcompanhamento);
            ovTXT_Safra.Click += ovTXT_Safra_Click;

            // A missing or empty extra leaves the id at 0; Convert.ToInt64 throws on non-numeric
            // text.
            if (!Intent.GetStringExtra("idacompanhamentosafra").IsNullOrEmpty())
                idAcompanhamentoSafra = Convert.ToInt64(Intent.GetStringExtra("idacompanhamentosafra"));

            if (!Intent.GetStringExtra("idsafradoacompanhamento").IsNullOrEmpty())
                idSafraDoAcompanhamento = Convert.ToInt64(Intent.GetStringExtra("idsafradoacompanhamento"));

            // Inicializa runs first because loading a stored entry sets the crop that the label
            // reads.
            Inicializa();
            CarregaLabelProdutividade();

            // Built after the fields are filled; the same FormElements are prepared again on each
            // crop choice and checked by fv.Validate when saving.
            FormElements = el.ItensMenu(ovTBL_Parent, incluirEditText: false, incluirCheckBox: false, incluirRadioButton: false);
            fv.PrepareValidation(FormElements);
        }
        private void CarregaLabelProdutividade()
        {
            // With a crop, the label shows its productivity unit abbreviation, "por", then the
            // configured area unit; without one, only "por" and the area unit.
            ovLBL_Produtividade.Text = safra != null ? $"{safra.siglaUnidMedProdutividade} por {MobileContext.Instance.getUnidadeMedidaAreaConfig()}" : $"por {MobileContext.Instance.getUnidadeMedidaAreaConfig()}";
        }
        public void CarregaDadosUltimoAcompanhamento(long idSafra)
        {
            // Fields are cleared first so a crop with no earlier tracking does not keep the
            // previous crop's figures; the note is left untouched.
            ovTXT_Percentualplantio.Text = null;
            ovTXT_Percentualcolheita.Text = null;
            ovTXT_Produtividade.Text = null;
            SafraDoAcompanhamento safraDoAcompanhamento = safraDoAcompanhamentoRep.findDadosUltimoAcompanhamentoPorSafra(idSafra);
            if (safraDoAcompanhamento != null)
            {
                ovTXT_Percentualplantio.Text = safraDoAcompanhamento.percentualplantio.HasValue ? safraDoAcompanhamento.percentualplantio.ToString() : null;
                ovTXT_Percentualcolheita.Text = safraDoAcompanhamento.percentualcolheita.HasValue ? safraDoAcompanhamento.percentualcolheita.ToString() : null;
                ovTXT_Produtividade.Text = safraDoAcompanhamento.produtividade.HasValue ? safraDoAcompanhamento.produtividade.ToString() : null;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.SalvarExcluir, menu);
            menu.FindItem(Resource.Id.menu_salvar).SetVisible(true);
            // Delete is offered only for a stored entry, that is one whose id is non-zero after
            // PreencheDados.
            menu.FindItem(Resource.Id.menu_excluir).SetVisible(safraDoAcompanhamento.idsafradoacompanhamento == 0 ? false : true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_excluir:
                    // Confirmation comes first; when Excluir fails it has already shown its
                    // message and the screen stays open.
                    this.abreConfirmacao(Resource.String.dialog_pergunta_excluir_safraacompanhamento, Resource.String.dialog_msg_atencao, (s1, e1) =>
                    {
                        if (Excluir())
                        {
                            SetResult(Result.Ok);
                            Finish();
                        }
                    }, (s1, e1) => { });
                    break;
                case Resource.Id.menu_salvar:
                    // A failed validation or save returns false, so the result is not set and the
                    // screen stays open.
                    if (SalvarOuAtualizar())
                    {
                        SetResult(Result.Ok);
                        Finish();
                    }
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // When a screen started with the ATUALIZAR code returns Ok, this screen closes too.
            if (requestCode == (int)StatusCode.ATUALIZAR && resultCode == Result.Ok)
            {
                Finish();
                return;
            }
        }
        private async void ovTXT_Safra_Click(object sender, EventArgs e)
        {
            // The crop list for the current business group and this tracking id is queried on a
            // background task, and the popup opens after the await with the result.
            listSelectorSafra = await DroidUtils.ExecuteTask(() =>
            {
                return safraRep.findSafrasDoAcompanhamento(MobileContext.Instance.getIdGrupoEmpresarial(), idAcompanhamentoSafra);
            });

            this.abreSeletorPopup<DBNull>(Resource.String.dialog_selecionar_safra, listSelectorSafra, (View)sender, (s1, e1) =>
            {
                // Choosing a crop sets its name and id, refreshes the label, prefills figures from
                // that crop's latest tracking and prepares validation again.
                var item = e1.Parent.GetItemAtPosition(e1.Position);
                safra = item.Cast<Safra>();
                ((TextView)sender).Text = safra.descricao;
                ovTXT_IDSafra.Text = safra.idSafra.ToString();
                CarregaLabelProdutividade();
                CarregaDadosUltimoAcompanhamento(safra.idSafra);
                fv.PrepareValidation(FormElements);
            }, () => DBNull.Value, null, (s1, e1) =>
            {
                // The clear action empties the crop name, sets the id text to 0 and refreshes the
                // label.
                ovTXT_Safra.Text = "";
                ovTXT_IDSafra.Text = "0";
                CarregaLabelProdutividade();
            }, null, true, false);
        }
        private void Inicializa()
        {
            // Both ids must be non-zero to load a stored entry; with only the tracking id the form
            // stays blank for a new one.
            if (idSafraDoAcompanhamento != 0 && idAcompanhamentoSafra != 0)
            {
                PreencheDados();
            }
        }
        private void PreencheDados()
        {
            safraDoAcompanhamento = safraDoAcompanhamentoRep.findSafraDoAcompanhamento(idSafraDoAcompanhamento);
            idSafraDoAcompanhamentoAnterior = safraDoAcompanhamento.idsafradoacompanhamento;
            // The crop is fetched so the productivity label can show its unit.
            safra = safraRep.GetPorID(safraDoAcompanhamento.idsafra.Value);
            // The crop of a stored entry cannot be changed; only the figures and the note stay
            // editable.
            ovTXT_Safra.Enabled = false;
            ovTXT_IDSafra.Text = safraDoAcompanhamento.idsafra.ToString();
            ovTXT_Safra.Text = safraDoAcompanhamento.safra;
            ovTXT_Percentualplantio.Text = safraDoAcompanhamento.percentualplantio.HasValue ? safraDoAcompanhamento.percentualplantio.Value.ToString() : null;
            ovTXT_Percentualcolheita.Text = safraDoAcompanhamento.percentualcolheita.HasValue ? safraDoAcompanhamento.percentualcolheita.Value.ToString() : null;
            ovTXT_Produtividade.Text = safraDoAcompanhamento.produtividade.HasValue ? safraDoAcompanhamento.produtividade.ToString() : null;
            ovTXT_Observacao.Text = safraDoAcompanhamento.observacao;
        }
        private bool AlterouRegistro()
        {
            //Se nao encontrou Registro
            if (safraDoAcompanhamento == null || safraDoAcompanhamento.idsafradoacompanhamento == 0)
            {
                return true;
            }
            else
            {
                // The id text is compared as a decimal against the stored crop id.
                if (!ovTXT_IDSafra.Text.ToDecimal().Value.Equals((decimal)safraDoAcompanhamento.idsafra.Value))
                {
                    return true;
                }
                // Equals on decimal? is true when both sides are null or both hold equal values,
                // so a null on one side only counts as a change.
                if (!ovTXT_Percentualplantio.Text.ToDecimal().Equals(safraDoAcompanhamento.percentualplantio))
                {
                    return true;
                }
                if (!ovTXT_Percentualcolheita.Text.ToDecimal().Equals(safraDoAcompanhamento.percentualcolheita))
                {
                    return true;
                }
                if (!ovTXT_Produtividade.Text.ToDecimal().Equals(safraDoAcompanhamento.produtividade))
                {
                    return true;
                }
                // The note is trimmed and a stored null counts as empty, so edits that only add
                // surrounding spaces are not treated as changes.
                if (!ovTXT_Observacao.Text.Trim().Equals(safraDoAcompanhamento.observacao ?? string.Empty))
                {
                    return true;
                }
            }

            return false;
        }
        private bool SalvarOuAtualizar()
        {
            // A failed validation returns before anything is copied or written.
            if (!fv.Validate(FormElements)) return false;
            // Fields are copied into the entity only when something changed; an unchanged stored
            // entry is still passed to InsertOrUpdateSafraDoAcompanhamento.
            if (AlterouRegistro())
            {
                // The tracking id from the intent links the entry to its parent record.
                safraDoAcompanhamento.idacompanhamentosafra = idAcompanhamentoSafra;
                safraDoAcompanhamento.idsafra = Convert.ToInt64(ovTXT_IDSafra.Text.Trim());
                safraDoAcompanhamento.percentualplantio = ovTXT_Percentualplantio.Text.Trim().ToDecimal();
                safraDoAcompanhamento.percentualcolheita = ovTXT_Percentualcolheita.Text.Trim().ToDecimal();
                safraDoAcompanhamento.produtividade = ovTXT_Produtividade.Text.Trim().ToDecimal();
                safraDoAcompanhamento.observacao = ovTXT_Observacao.Text.Trim();
            }
            try
            {
                if (safraDoAcompanhamentoRep.InsertOrUpdateSafraDoAcompanhamento(safraDoAcompanhamento))
                {
                    DCUtils.MostraMensagem(msg: Resource.String.msg_safraacompanhamento_salva);
                    return true;
                }
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(msg: "ex.Message: " + ex.Message);
            }
            // An exception or a false result from the repository keeps the screen open.
            return false;
        }
        private bool Excluir()
        {
            try
            {
                // Deletes by the loaded entry's id, which the menu offers only once that id is
                // non-zero.
                if (safraDoAcompanhamentoRep.deleteSafraDoAcompanhamento(safraDoAcompanhamento.idsafradoacompanhamento))
                {
                    DCUtils.MostraMensagem(msg: Resource.String.msg_safraacompanhamento_excluido);
                    return true;
                }
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(msg: "ex.Message: " + ex.Message);
            }
            // A false repository result or an exception keeps the screen open.
            return false;
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // 0 is the value of Result.Canceled, set here after the base class has handled the
            // back press.
            this.SetResult(0);
        }
    }
}
