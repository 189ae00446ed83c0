/*
 * Lists crop tracking records from a chosen start date and lets the user open, create or delete
 * them. The date field starts at the first day of the current month. Changing the date, deleting a
 * record, or returning with the shared saved flag set all reload through
 * PreencheListAcompanhamentoSafra. That method calls SelecionaRegistros to query the repository in
 * pages of 50, and switches to a paging adapter when more than 40 rows come back. Opening or
 * inserting starts AcompanhamentoSafraActivity with the record id as a string extra. The tapped
 * position is kept so the list can scroll back to it after a reload.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.acompanhamentosafra;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.acompanhamentosafra;
using com.pelnedex.crm.arquitetura.repository.acompanhamentosafra;
using com.pelnedex.crm.contracts.acompanhamentosafra;
using com.pelnedex.crm.domain.acompanhamentosafra;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.DAO;

namespace com.pelnedex.crm.activities.acompanhamentosafra
{
    [Activity(Label = "ConsultaAcompanhamentoSafraActivity")]
    public class ConsultaAcompanhamentoSafraActivity : CRMActivity
    {
        /// <summary>
        /// Views are looked up on every access rather than cached, so these properties work only
        /// after SetContentView in OnCreate.
        /// </summary>
        private TextView ovTXT_Data => FindViewById<TextView>(Resource.Id.ovTXT_Data);
        private ListView ovLV_AcompanhamentoSafra => FindViewById<ListView>(Resource.Id.ovLV_AcompanhamentoSafra);
        private LinearLayout ovLL_empty => FindViewById<LinearLayout>(Resource.Id.ovLL_empty);
        private IAcompanhamentoSafraRepository acompanhamentoSafraRep = AcompanhamentoSafraRepository.Instance;
        public ConsultaAcompanhamentoSafraActivity() : base(Resource.String.titulo_consulta_acompanhamento_safra, "", true, false)
        {
        }
        private AcompanhamentoSafra acompanhamentoSafra;
        /// <summary>
        /// Holds the last page returned by SelecionaRegistros, but the insert menu also overwrites
        /// it with a one-row query.
        /// </summary>
        private List<AcompanhamentoSafra> listAcompanhamentoSafra = new List<AcompanhamentoSafra>();
        /// <summary>
        /// Paging arguments last passed to SelecionaRegistros, with the row offset in element 0;
        /// the same array is handed to the paging adapter.
        /// </summary>
        private object[] parametros;
        /// <summary>
        /// Position of the last tapped row, used after a reload to scroll back to it.
        /// </summary>
        private int ultimaPosicao;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Returning here skips the layout and all handlers when the screen is being closed.
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.AcompanhamentoSafraConsulta);
            ovLV_AcompanhamentoSafra.ItemClick += ovLV_AcompanhamentoSafra_ItemClick;
            ovLV_AcompanhamentoSafra.ItemLongClick += ovLV_AcompanhamentoSafra_ItemLongClick;
            ovTXT_Data.Click += ovTXT_Data_Click;
            // Subtracting Day and adding 1 lands on the first of the month: on the 17th,
            // AddDays(-17 + 1) = AddDays(-16) gives the 1st, and ToShortDateString drops the time
            // of day.
            ovTXT_Data.Text = Contexto.Instance.DataHoraAtual.AddDays(Contexto.Instance.DataHoraAtual.Day * -1 + 1).ToShortDateString();
            PreencheListAcompanhamentoSafra();
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.InserirMenu, menu);
            menu.FindItem(Resource.Id.menu_inserir).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var intent = new Intent(this, typeof(AcompanhamentoSafraActivity));
            DateTime dtAcompanhamento = Contexto.Instance.DataHoraAtual.Date;
            // Only one record per day is created: if today already has one, the first row of a
            // one-row query is opened for editing instead, and if the check is true but that query
            // returns nothing, no screen opens.
            if (item.ItemId == Resource.Id.menu_inserir)
            {
                if (acompanhamentoSafraRep.findAcompanhamentoSafraData(dtAcompanhamento))
                {
                    listAcompanhamentoSafra = acompanhamentoSafraRep.findAcompanhamentoSafra(dtAcompanhamento, 0, 1, false);
                    if (listAcompanhamentoSafra.Count > 0)
                    {
                        intent.PutExtra("idacompanhamentosafra", listAcompanhamentoSafra[0].idAcompanhamentoSafra.ToString());
                        this.StartActivityForResult(intent, (int)StatusCode.INSERIR);
                    }
                }
                else
                    this.StartActivityForResult(intent, (int)StatusCode.INSERIR);

            }
            // Disposed on every path, including when no screen was started.
            intent.Dispose();
            return base.OnOptionsItemSelected(item);
        }

        private void ovTXT_Data_Click(object sender, EventArgs e)
        {
            // The sender is cast to EditText, so the date view must be an EditText in the layout;
            // when ParseDateTime yields null the picker starts at the current date.
            var data = ((EditText)sender).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
            // Month - 1 because the Android date picker counts months from 0.
            Android.App.DatePickerDialog dataPicker = new Android.App.DatePickerDialog(this, delegate (object picker, Android.App.DatePickerDialog.DateSetEventArgs arg) { data = arg.Date; }
            , data.Year, data.Month - 1, data.Day);
            dataPicker.SetButton(this.GetString(Resource.String.dialog_btn_selecionar), (s1, s2) =>
            {
                // The value is read from the picker itself, not from the local variable the
                // DateSet callback updates.
                ovTXT_Data.Text = dataPicker.DatePicker.DateTime.ToShortDateString();
                PreencheListAcompanhamentoSafra();
            });
            dataPicker.SetButton2(this.GetString(Resource.String.dialog_btn_limpar), (s1, s2) =>
            {
                // Clearing the text means the reload queries with whatever ParseDateTime returns
                // for the empty field.
                ovTXT_Data.Text = null;
                PreencheListAcompanhamentoSafra();
            });
            dataPicker.Show();
        }

        void ovLV_AcompanhamentoSafra_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Saved before opening so PreencheListAcompanhamentoSafra can scroll back here when a
            // save triggers a reload.
            ultimaPosicao = e.Position;
            var item = e.Parent.GetItemAtPosition(e.Position);
            acompanhamentoSafra = item.Cast<AcompanhamentoSafra>();
            var intent = new Intent(this, typeof(AcompanhamentoSafraActivity));
            intent.PutExtra("idacompanhamentosafra", acompanhamentoSafra.idAcompanhamentoSafra.ToString());
            // Edits also use INSERIR as the request code; OnActivityResult ignores the code and
            // reacts only to the shared saved flag.
            DroidUtils.AbreActivity(intent, (int)StatusCode.INSERIR);
        }

        void ovLV_AcompanhamentoSafra_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            var item = e.Parent.GetItemAtPosition(e.Position);
            AcompanhamentoSafra acompanhamentoSafra = item.Cast<AcompanhamentoSafra>();
            var rep = AcompanhamentoSafraRepository.Instance;
            // The record captured here is the one deleted on confirmation; the cancel handler does
            // nothing.
            this.abreConfirmacao(Resource.String.dialog_msg_pergunta_excluir, Resource.String.dialog_msg_atencao, (s1, e1) =>
            {
                // Excluir returns a pair whose second item is the message shown, and the list is
                // reloaded whatever the outcome.
                var param = RegraAcompanhamentoSafra.Excluir(acompanhamentoSafra.idAcompanhamentoSafra);
                DCUtils.MostraMensagem(msg: param.Item2);
                PreencheListAcompanhamentoSafra();
            }, (s1, e1) => { });
        }

        void PreencheListAcompanhamentoSafra()
        {
            // Called with no arguments, SelecionaRegistros resets the offset to 0, so every reload
            // starts from the first page.
            SelecionaRegistros();
            // More than 40 rows switches to the paging adapter, which asks SelecionaRegistros for
            // further pages of 50 using the current parametros; 40 or fewer use a plain adapter.
            if (listAcompanhamentoSafra.Count() > 40)
            {
                InfinitoAdapter<AcompanhamentoSafra> infinitoAdapter = new
                    InfinitoAdapter<AcompanhamentoSafra>(new AcompanhamentoSafraAdapter(this, listAcompanhamentoSafra),
                    50, SelecionaRegistros, parametros);
                ovLV_AcompanhamentoSafra.Adapter = infinitoAdapter;
            }
            else
            {
                ovLV_AcompanhamentoSafra.Adapter = new AcompanhamentoSafraAdapter(this, listAcompanhamentoSafra);
            }

            // Counts rows on the adapter just set, so the empty-state layout appears only when the
            // first page is empty.
            if (ovLV_AcompanhamentoSafra.Adapter.Count > 0)
            {
                ovLL_empty.Visibility = ViewStates.Gone;
            }
            else
            {
                ovLL_empty.Visibility = ViewStates.Visible;
            }

            // Only positions above 10 are restored; the 500 ms delay lets the list lay out the new
            // adapter before SetSelection runs.
            if (ultimaPosicao > 10)
            {
                ovLV_AcompanhamentoSafra.PostDelayed(() => ovLV_AcompanhamentoSafra.SetSelection(ultimaPosicao), 500);
            }
        }
        List<AcompanhamentoSafra> SelecionaRegistros(params object[] param)
        {
            // A null or empty argument list means offset 0; otherwise the caller's array, offset
            // first, is kept for the next page.
            if (param == null || param.Length == 0)
                parametros = new object[] { 0 };
            else
                parametros = param;
            // The (int) cast requires parametros[0] to be a boxed int; the result replaces the
            // field as well as being returned to the paging adapter.
            listAcompanhamentoSafra = acompanhamentoSafraRep.findAcompanhamentoSafra(ovTXT_Data.Text.ParseDateTime(), (int)parametros[0], 50, false);
            return listAcompanhamentoSafra;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Reloads only when another screen set the shared saved flag, then clears it so a
            // later return does not reload again; request and result codes are not checked.
            if (DCStatics.salvouRegistro)
            {
                PreencheListAcompanhamentoSafra();
                DCStatics.salvouRegistro = false;
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
