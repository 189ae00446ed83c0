/*
 * Lists the inspections of the current service record shared through RegraAtendimento.atendimento
 * and opens the detail screen for a tapped or new one. OnCreate builds the list and then wires the
 * list tap and the date field tap. PreencheListVistoria re-queries the repository, stores the
 * result on the shared record and rebinds the adapter. It runs again on every date pick, on
 * clearing the date and on each return from a child screen. The new-entry menu item is visible
 * only when retroactive editing is allowed.
 */
using com.pelnedex.crm.adapters.vistoria;
using com.pelnedex.crm.arquitetura.repository.vistoria;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.contracts.vistoria;
using com.pelnedex.crm.domain.vistoria;
using com.pelnedex.crm.utils;
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm;
using CRM.DAO;

namespace com.pelnedex.crm.activities.vistoria
{
    [Activity(Label = "ConsultaVistoriaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden
        | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaVistoriaActivity : CRMActivity
    {
        ListView ovLV_Vistoria { get => FindViewById<ListView>(Resource.Id.ovLV_Vistoria); }
        TextView ovTXT_DataCadastro { get => FindViewById<TextView>(Resource.Id.ovTXT_DataCadastro); }
        LinearLayout ovLL_empty { get => FindViewById<LinearLayout>(Resource.Id.ovLL_empty); }

        private IVistoriaRepository vistoriaRep = VistoriaRepository.Instance;
        private Vistoria vistoria;
        /// <summary>
        /// Evaluated once, when the activity instance is constructed, from whatever record is
        /// shared at that moment; later changes to the shared record do not update it.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        public ConsultaVistoriaActivity() : base(Resource.Layout.consulta_layout, "", true, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

			// When FechandoActivity returns true, layout and event wiring are skipped entirely.
			if (FechandoActivity())
				return;

			SetContentView(Resource.Layout.consulta_vistoria);
            PreencheListVistoria();
            ovLV_Vistoria.ItemClick += ovLV_Vistoria_ItemClick;
            ovTXT_DataCadastro.Click += ovTXT_DataCadastro_Click;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.novo_consulta_menu, menu);
            menu.FindItem(Resource.Id.ovMenuConsultaNovo).SetVisible(permiteEditarAtendimentoRetroativo);
			
            return base.OnCreateOptionsMenu(menu);
        }

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.ovMenuConsultaNovo)
			{
				Intent intent = new Intent(this, typeof(VistoriaActivity));
                StartActivityForResult(intent, 0);
			}
			return base.OnOptionsItemSelected(item);
		}

        private void ovTXT_DataCadastro_Click(object sender, EventArgs e)
        {
            // Seeds the picker from the field's current text; an empty or unparsable field falls
            // back to Contexto.Instance.DataHoraAtual.
            DateTime data = ((EditText)sender).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
            Android.App.DatePickerDialog datePickerDialog = new Android.App.DatePickerDialog(this, delegate (object picker, Android.App.DatePickerDialog.DateSetEventArgs arg)
            {
                ((EditText)sender).Text = arg.Date.ToShortDateString();
                PreencheListVistoria();
            }, data.Year, data.Month - 1, data.Day);
            // The negative button clears the field, so the reload below falls back to the
            // unfiltered list of non-deleted records.
            datePickerDialog.SetButton2(GetString(Resource.String.label_limparFiltroRetFoto), delegate (object s1, DialogClickEventArgs s2)
            {
                ((EditText)sender).Text = "";
                PreencheListVistoria();
            });            
            datePickerDialog.Show();

        }

        private void ovLV_Vistoria_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var item = e.Parent.GetItemAtPosition(e.Position);
            vistoria = ObjectTypeHelper.Cast<Vistoria>(item);

            Intent intent = new Intent(this, typeof(VistoriaActivity));
            intent.PutExtra("idVistoria", vistoria.idVistoria.Value);
            DroidUtils.AbreActivity(intent, 0);
        }

        /// <summary>
        /// Preenche a lista de Vistorias de acordo com a data selecionada.
        /// </summary>
        private void PreencheListVistoria()
        {
            // The parsed date, which is null when the field is empty, goes to the repository, and
            // the unfiltered result replaces the shared record's listVistoria.
            RegraAtendimento.atendimento.listVistoria = vistoriaRep.findVistorias(RegraAtendimento.atendimento.idParceiro, RegraAtendimento.atendimento.idAtendimento, ovTXT_DataCadastro.Text.ParseDateTime());
            // Deleted records are always dropped. With a date set, only records whose dataCadastro
            // is on or after it are kept, so a record with no dataCadastro disappears once a date
            // is chosen but shows when the field is empty.
            var adapter = new VistoriaAdapter(this, (ovTXT_DataCadastro.Text.ParseDateTime() != null ? RegraAtendimento.atendimento.listVistoria.Where(s => s.excluido == false && s.dataCadastro.HasValue && s.dataCadastro.Value >= ovTXT_DataCadastro.Text.ParseDateTime().Value).ToList() : RegraAtendimento.atendimento.listVistoria.Where(s => s.excluido == false).ToList()));
            ovLV_Vistoria.Adapter = adapter;
            // Shows the empty-state panel only when the filtered adapter has no rows.
            if (ovLV_Vistoria.Adapter.Count > 0)            
                ovLL_empty.Visibility = ViewStates.Gone;            
            else
                ovLL_empty.Visibility = ViewStates.Visible;
        }
        
        /// <summary>
        /// Atualiza a lista de Vistorias
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Reloads for every request code and result, including a cancelled child screen.
            PreencheListVistoria();
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
