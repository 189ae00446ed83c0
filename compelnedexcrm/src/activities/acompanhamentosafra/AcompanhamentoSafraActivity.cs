/*
 * Shows a form to create, edit or delete one acompanhamento record holding a date, a rainfall
 * amount and minimum and maximum temperatures, persisted through AcompanhamentoSafraRepository.
 * OnCreate reads the optional "idacompanhamentosafra" extra; with an id it loads the record and
 * fills the fields, and without one it starts a new record dated to the context's current date.
 * Both the confirm and back menu items go through SalvarOuAtualizar, which validates, copies the
 * fields into the shared acompanhamentoSafra instance and inserts or updates it. Deletion removes
 * the dependent SafraDoAcompanhamento rows before the record itself. After a save, leaving the
 * screen is blocked while ValidaSafraDoAcompanhamento fails.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using com.pelnedex.crm.domain.acompanhamentosafra;
using com.pelnedex.crm.contracts.acompanhamentosafra;
using Android.Widget;
using com.pelnedex.crm.arquitetura.repository.acompanhamentosafra;
using DAO = CRM.DAO;  
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.activities.acompanhamentosafra 
{
    [Activity(Label = "AcompanhamentoSafraActivity")]
    public class AcompanhamentoSafraActivity : CRMActivity
    {
        /// <summary>
        /// True when the screen was opened with an existing id or after any successful save.
        /// OnBackPressed only runs its validation check when this is set.
        /// </summary>
        private bool isEdicao;

        /// <summary>
        /// Each of these properties calls FindViewById on every access, so they return views only
        /// after SetContentView has run in OnCreate.
        /// </summary>
        private TableLayout ovTBL_Parent             { get => FindViewById<TableLayout>(Resource.Id.TBL_Parent); }
        private EditText ovTXT_Data               { get => FindViewById<EditText>(Resource.Id.TXT_Data); }
        private EditText ovTXT_Precipitacao       { get => FindViewById<EditText>(Resource.Id.TXT_Precipitacao); }
        private EditText ovTXT_TemperaturaMin     { get => FindViewById<EditText>(Resource.Id.TXT_TemperaturaMin); }
        private EditText ovTXT_TemperaturaMax     { get => FindViewById<EditText>(Resource.Id.TXT_TemperaturaMax); }

        private IAcompanhamentoSafraRepository   acompanhamentoSafraRep    = AcompanhamentoSafraRepository.Instance;
        private ISafraDoAcompanhamentoRepository safradoacompanhamentoRep  = SafraDoAcompanhamentoRepository.Instance;

        /// <summary>
        /// Starts with an id of 0, which every method here treats as a record that has not been
        /// saved yet.
        /// </summary>
        private AcompanhamentoSafra acompanhamentoSafra = new AcompanhamentoSafra();
        private long? idAcompanhamentoSafraAnterior; 
     
        private long? idUsuario = DAO.Contexto.Instance.IDUsuario;

        public AcompanhamentoSafraActivity() : base(Resource.Layout.menu_acompanhamentosafra, "", false, false)
        {
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // Returns before the layout is inflated, so no field access below may run in that
            // case.
            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.lay_acompanhamentosafra); 

            // The id arrives as a string extra; Convert.ToInt64 throws if it is not numeric.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idacompanhamentosafra")))
            {
                acompanhamentoSafra.idAcompanhamentoSafra = Convert.ToInt64(Intent.GetStringExtra("idacompanhamentosafra"));
                isEdicao = true;
            }
            else 
            {
                ovTXT_Data.Text = (acompanhamentoSafra.dataCadastro == null ? DAO.Contexto.Instance.DataHoraAtual.Date.ToShortDateString() : acompanhamentoSafra.dataCadastro.Value.ToShortDateString());
            }

            // Loads the stored values before the form elements are collected, so validation is
            // prepared against the filled-in fields.
            Inicializa();
            CRMActivity.FormElements = el.ItensMenu(this.ovTBL_Parent, false, false, false);
            fv.PrepareValidation(CRMActivity.FormElements);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }
            MenuInflater.Inflate(Resource.Menu.ml_atividade, menu);
            menu.FindItem(Resource.Id.menu_confirmar).SetVisible(true);
            menu.FindItem(Resource.Id.menu_voltar).SetVisible(true);
            // OnCreateOptionsMenu runs after OnCreate has set the id, so delete is offered only
            // for an existing record.
            menu.FindItem(Resource.Id.menu_excluir).SetVisible(acompanhamentoSafra.idAcompanhamentoSafra != 0);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)  
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_confirmar:              
                    if (SalvarOuAtualizar())
                    {                                              
                        // The Ok result is set before the check below; if the check fails the
                        // screen stays open, but that result is already recorded.
                        SetResult(Result.Ok);
                        // Even after a successful save, the screen refuses to close while this
                        // validation fails, and a warning is shown instead.
                        if (acompanhamentoSafraRep.ValidaSafraDoAcompanhamento(acompanhamentoSafra.idAcompanhamentoSafra) == false)
                        {
                            DCUtils.MostraMensagem(string.Empty, Resource.String.acompsafra_msg_aviso_safra);
                            return false;
                        }
                        Finish();
                    }                    
                    break;     
                                                                        
                case Resource.Id.menu_excluir:
                    abreConfirmacao(Resource.String.excluir, Resource.String.mgs_pergunta_excluir, (s1, e1) =>
                    {
                        if (Excluir())
                            Finish();
                    }, (s1, e1) => { });
                    break;

                case Resource.Id.menu_voltar:
                    // Saving first means a new record has been written before the child list is
                    // opened with its id.
                    if (SalvarOuAtualizar())
                    {
                        var intent = new Intent(this, typeof(SafraDoAcompanhamentoListaActivity));
                        intent.PutExtra("idacompanhamentosafra", acompanhamentoSafra.idAcompanhamentoSafra.ToString());
                        StartActivityForResult(intent, 0);
                    }
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only request code 1 with an Ok result closes this screen; any other result leaves it
            // open.
            if (requestCode == 1 && resultCode == Result.Ok)
            {
                Finish();
                return;
            }
        }

        private void Inicializa()
        {
            if (acompanhamentoSafra.idAcompanhamentoSafra != 0)
                PreencheDados();
        }

        private void PreencheDados()
        {
            acompanhamentoSafra = acompanhamentoSafraRep.findAcompanhamentoSafra(acompanhamentoSafra.idAcompanhamentoSafra);
            idAcompanhamentoSafraAnterior = acompanhamentoSafra.idAcompanhamentoSafra;

            ovTXT_Data.Text = (acompanhamentoSafra.dataCadastro == null ? DAO.Contexto.Instance.DataHoraAtual.Date.ToShortDateString() : acompanhamentoSafra.dataCadastro.Value.ToShortDateString());
            ovTXT_Precipitacao.Text = (acompanhamentoSafra.quantidaDeChuva != null ? acompanhamentoSafra.quantidaDeChuva.Value.ToString() : null);
            ovTXT_TemperaturaMin.Text = (acompanhamentoSafra.temperaturaMinima != null ? acompanhamentoSafra.temperaturaMinima.Value.ToString() : null);
            ovTXT_TemperaturaMax.Text = (acompanhamentoSafra.temperaturaMaxima != null ? acompanhamentoSafra.temperaturaMaxima.Value.ToString() : null);

        }

        /// <summary>
        /// Returns true for an unsaved record or whenever any field differs from the loaded values.
        /// When it returns false, SalvarOuAtualizar skips validation and field copying but still
        /// sends the unchanged record to the repository.
        /// </summary>
        private bool AlterouRegistro()
        {
            if (acompanhamentoSafra == null || acompanhamentoSafra.idAcompanhamentoSafra == 0)
                return true;
            
            if (!ovTXT_Data.Text.Trim().Equals(acompanhamentoSafra.dataCadastro))
                return true;

            if (!ovTXT_Precipitacao.Text.ToDecimal().Equals(acompanhamentoSafra.quantidaDeChuva))
                return true;

            if (!ovTXT_TemperaturaMin.Text.ToDecimal().Equals(acompanhamentoSafra.temperaturaMinima))
                return true;

            if (!ovTXT_TemperaturaMax.Text.ToDecimal().Equals(acompanhamentoSafra.temperaturaMaxima))
                return true;

            return false;
        }

        private bool SalvarOuAtualizar()
        {
            if (AlterouRegistro())
            {
                // New records cannot be dated before today: with today at 10/05, an entered date
                // of 09/05 shows the retroactive-date error and nothing is saved.
                if (acompanhamentoSafra.idAcompanhamentoSafra == 0)
                {
                    if (ovTXT_Data.Text.ParseDateTime().Value.Date < DateTime.Today.Date)
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.erro_acompanhamento_safra_data_retroativa);
                        return false;
                    }
                }

                if (acompanhamentoSafra.idAcompanhamentoSafra != 0)
                {
                    // An existing record's date may not move earlier than its stored date. For a
                    // stored 10/05 and an entered 08/05, the message is formatted with 10/05.
                    if (ovTXT_Data.Text.ParseDateTime().Value.Date < acompanhamentoSafra.dataCadastro.Value.Date)
                    {
                        DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.erro_acompanhamento_safra_data_invalida), acompanhamentoSafra.dataCadastro.Value.Date.ToShortDateString()));
                        return false;
                    }
                }

                // The range check runs only when both temperatures are filled. For example, a
                // minimum of 20 and a maximum of 15 is rejected, while 15 and 15 passes.
                if (!ovTXT_TemperaturaMin.Text.IsNullOrEmpty() && !ovTXT_TemperaturaMax.Text.IsNullOrEmpty())
                {
                    if (Convert.ToDecimal(ovTXT_TemperaturaMax.Text) < Convert.ToDecimal(ovTXT_TemperaturaMin.Text))
                    {
                        DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.erro_acompanhamento_safra_range_temperatura));
                        return false;
                    }
                }

                acompanhamentoSafra.dataCadastro = ovTXT_Data.Text.ParseDateTime();
                acompanhamentoSafra.quantidaDeChuva = ovTXT_Precipitacao.Text.Trim().ToDecimal();
                // An empty temperature field is stored as null rather than zero.
                acompanhamentoSafra.temperaturaMinima = ovTXT_TemperaturaMin.Text.IsNullOrEmpty() ? null : new decimal?(Convert.ToDecimal(ovTXT_TemperaturaMin.Text));                
                acompanhamentoSafra.temperaturaMaxima = ovTXT_TemperaturaMax.Text.IsNullOrEmpty() ? null : new decimal?(Convert.ToDecimal(ovTXT_TemperaturaMax.Text));
                // The current user's id, captured when the activity was constructed, is stamped on
                // every changed record.
                acompanhamentoSafra.idUsuario = idUsuario;
            }
            try
            {
                // A successful write marks the screen as editing, so a later back press runs the
                // validation check.
                if (acompanhamentoSafraRep.InsertOrUpdateAcompanhamentoSafra(acompanhamentoSafra))
                {
                    isEdicao = true;
                    DCUtils.MostraMensagem(string.Empty, Resource.String.msg_registro_sucesso);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the repository are shown to the user, and the method returns
                // false, so callers neither finish nor navigate.
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
            }            
            return false;
        }
    
        private bool Excluir()
        {
            try
            {
                // Dependent rows are removed before the record itself. This call's result is not
                // checked, so they are gone even if the next delete returns false.
                safradoacompanhamentoRep.deleteAcompanhamentoSafra(acompanhamentoSafra.idAcompanhamentoSafra);
                if (acompanhamentoSafraRep.deleteAcompanhamentoSafra(acompanhamentoSafra.idAcompanhamentoSafra))
                {        
                    DCUtils.MostraMensagem(string.Empty, Resource.String.msg_excluir_sucesso);
                    return true;
                }
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// While editing, if the record fails ValidaSafraDoAcompanhamento, a back press does not
        /// leave the screen; it offers deletion instead, and cancelling the dialog keeps the screen
        /// open.
        /// </summary>
        public override void OnBackPressed()
        {
            if (isEdicao)
            {
                if (acompanhamentoSafraRep.ValidaSafraDoAcompanhamento(acompanhamentoSafra.idAcompanhamentoSafra) == false)
                {
                    abreConfirmacao(Resource.String.excluir, Resource.String.mgs_pergunta_excluir, (s1, e1) =>
                    {
                        if (Excluir())
                            Finish();
                    }, (s1, e1) => { });
                    return;
                }                                 
            }            
            base.OnBackPressed();
            // Reached only for new, unsaved records or records that pass validation; the Canceled
            // result is set after the base back handling has run.
            SetResult(Result.Canceled);
        }

    }
}
