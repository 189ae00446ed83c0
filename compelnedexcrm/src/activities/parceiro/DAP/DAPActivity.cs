/*
 * Form for creating or editing one DAP of the current partner. It works only on the in-memory list
 * RegraParceiroNew.Parceiro.listDAP. The record comes from ConsultaDAPActivity.DAPSelecionado, or
 * a new DAP is created when that is null. Typing a validity date writes it into the record and
 * refreshes the situation text that the entity returns. Saving validates the form, then gives a
 * record whose IdDAP is -1 a new id and appends it, or replaces the entry with the same IdDAP.
 * Deleting only flags the entry Excluido; both actions finish with Result.Ok.
 */
using Android.App;
using Android.Content.PM;
using Android.Text;

using CRM.DAO;
using CRM.Entidades.entidades;

using System;
using System.Linq;

namespace com.pelnedex.crm.activities.parceiro.DAP
{
    [Activity(Label = "DAPActivity", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class DAPActivity : CRMActivity
    {
        #region Layout

        Android.Widget.TableLayout ovParent { get { return FindViewById<Android.Widget.TableLayout>(Resource.Id.ovParent); } }

        private Android.Widget.TextView ovTXT_Numero => FindViewById<Android.Widget.TextView>(Resource.Id.ovTXT_Numero);

        private Android.Widget.TextView ovTXT_Data => FindViewById<Android.Widget.TextView>(Resource.Id.ovTXT_Data);

        private Android.Widget.TextView ovTXT_Situacao => FindViewById<Android.Widget.TextView>(Resource.Id.ovTXT_Situacao);


        #endregion Layout

        #region CICLOS DE VIDA

        /// <summary>
        /// Read at construction time, so whatever DAPSelecionado holds when the activity is created
        /// is used.
        /// </summary>
        private CRM.Entidades.entidades.DAP _DAP = ConsultaDAPActivity.DAPSelecionado;
        private Android.App.AlertDialog.Builder builder;

        public DAPActivity() : base(2131560505, "", false, false)
        {

        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            #region EVENTOS

            base.OnCreate(bundle);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.cadastrodap);
            // FormElements is built from the table layout and used by fv both for
            // PrepareValidation and for Validate in SalvarOuAtualizar.
            FormElements = el.ItensMenu(ovParent, false, false, false);

            // The handler is attached before PreencherTela, so the date text set there also goes
            // through it.
            ovTXT_Data.AfterTextChanged += OvTXT_Data_AfterTextChanged;
            

            #endregion EVENTOS

            PreencherTela();
            fv.PrepareValidation(FormElements);
        }

        private void OvTXT_Data_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            if (((global::com.pelnedex.crm.utils.componentes.CustomFormEditText)sender).Text != null && ((global::com.pelnedex.crm.utils.componentes.CustomFormEditText)sender).Text != string.Empty)
            {
                // The date is written straight into _DAP while typing, before any save happens.
                _DAP.DataDeValidade = Convert.ToDateTime(((global::com.pelnedex.crm.utils.componentes.CustomFormEditText)sender).Text);
                // Situacao is read back from the entity after DataDeValidade changes, so it always
                // follows the date just entered.
                ovTXT_Situacao.Text = _DAP.Situacao;
            } else
            {
                ovTXT_Situacao.Text = null;
            }
        }

        private void PreencherTela()
        {
            // A null record means the screen was opened without a selection, so a fresh DAP is
            // edited.
            if (_DAP == null) _DAP = new CRM.Entidades.entidades.DAP();
            ovTXT_Numero.Text = _DAP.NumeroDeclaracao;
            // DateTime.MinValue stands for "no date", and in that case both the date and the
            // situation fields are left empty.
            if (_DAP.DataDeValidade != DateTime.MinValue)
            {
                ovTXT_Data.Text = _DAP.DataDeValidade.ToString("dd/MM/yyyy");

                ovTXT_Situacao.Text = _DAP.Situacao;
            } else
            {
                ovTXT_Data.Text = null;

                ovTXT_Situacao.Text = null;
            }
        }

        #endregion CICLOS DE VIDA

        #region MENU

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.menu, menu);
            // Delete is offered only when IdDAP is not -1, the value that SalvarOuAtualizar treats
            // as not yet saved.
            if (_DAP.IdDAP != -1) menu.FindItem(Resource.Id.mMenu_Excluir).SetVisible(!arquitetura.regras.parceiro.RegraParceiro.parceiro.bloquearEdicao);
            menu.FindItem(Resource.Id.mMenu_Salvar).SetVisible(!arquitetura.regras.parceiro.RegraParceiro.parceiro.bloquearEdicao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.mMenu_Excluir:
                    {
                        abreConfirmacao(ref builder, Resource.String.confAcao, Resource.String.confExclusao, (s1, e1) =>
                        {
                            // Deletion only flags the matching list entry Excluido; the list
                            // screen then hides it.
                            RegraParceiroNew.Parceiro.listDAP.Where(x => x.IdDAP == _DAP.IdDAP).First().Excluido = true;
                            SetResult(Android.App.Result.Ok);
                            Finish();
                        }, (s1, e1) => { return; });
                        break;

                    }
                case Resource.Id.mMenu_Salvar:
                    {
                        if (SalvarOuAtualizar())
                        {
                            SetResult(Android.App.Result.Ok);
                            Finish();
                        }

                        break;
                    }
            }
            return base.OnOptionsItemSelected(item);
        }
        public bool SalvarOuAtualizar()
        {
            try
            {
                // When validation fails, false is returned and the screen stays open with its
                // input.
                if (!fv.Validate(FormElements)) return false;
                _DAP.NumeroDeclaracao = ovTXT_Numero.Text;
                // An unparsable date makes Convert.ToDateTime throw; the catch below shows the
                // message and returns false.
                _DAP.DataDeValidade = Convert.ToDateTime(ovTXT_Data.Text);

                if (_DAP.IdDAP == -1)
                {
                    // A new record gets its id from GetNextID for table "DAP" and column "IDDAP",
                    // is stamped with the current time and user, and is appended to listDAP.
                    _DAP.IdDAP = DralaTraController.Instance.GetNextID("DAP", "IDDAP");
                    _DAP.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                    _DAP.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                    RegraParceiroNew.Parceiro.listDAP.Add(_DAP);
                    return true;
                } else
                {
                    // An existing record replaces the list entry with the same IdDAP, in the same
                    // position.
                    RegraParceiroNew.Parceiro.listDAP[RegraParceiroNew.Parceiro.listDAP.FindIndex(x => x.IdDAP == _DAP.IdDAP)] = _DAP;
                    return true;
                }
            }
            catch (Exception e)
            {
                global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(e.Message);
            }
            return false;
        }
        #endregion MENU
    }
}
