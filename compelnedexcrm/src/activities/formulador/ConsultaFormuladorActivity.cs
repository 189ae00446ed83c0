/*
 * Android screen that lists Formulador records filtered by either a partner or a city, plus a
 * date. OnCreate loads partners into the autocomplete field and then fills the list. The radio
 * group switches the autocomplete source between partners and cities, and resets the other mode's
 * id. Picking an autocomplete item, emptying the search text, or confirming or clearing the date
 * all re-query through PreencheLista. PreencheLista reads the shared IDParceiro, IDCidade and
 * buscaPorClientes fields. Tapping a row passes that record through FormuladorDAO.Formulado and
 * opens the viewing screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.DAO.interfaces;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using CRM.DAO;
using CRM.DAO.dao;
using com.pelnedex.crm.adapters.Formulador;
using CRM.Entidades.enums;

namespace com.pelnedex.crm.activities.formulador
{
	/// <summary>
	/// Because these configuration changes are handled by the activity, rotation or keyboard
	/// changes do not recreate it, so the filter fields and loaded lists survive without OnCreate
	/// running again.
	/// </summary>
	[Activity(Label = "ConsultaFormuladorActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaFormuladorActivity : CRMActivity
    {
		private List<Parceiro> parceirosDisponiveis = null;
		private List<Cidade> cidadesDisponiveis = null;
		/// <summary>
		/// At most one of IDParceiro and IDCidade is set at a time: every path that assigns one
		/// sets the other to null.
		/// </summary>
		private long? IDParceiro = null;
		private long? IDCidade = null;
		/// <summary>
		/// Guards PreencheLista until the partner list is loaded, so events raised while
		/// CarregaClientes resets the search text do not run a query early.
		/// </summary>
		private bool loaded = false;
		private bool buscaPorClientes = true;

		public ConsultaFormuladorActivity():base(Resource.String.title_consulta_formulador, "", true, false)
		{
		}

		/// <summary>
		/// Each of these properties calls FindViewById on every access instead of caching the view.
		/// </summary>
		private RadioButton RBT_Clientes => FindViewById<RadioButton>(Resource.Id.RBT_Clientes);
		private RadioGroup RGP_Filtro => FindViewById<RadioGroup>(Resource.Id.RGP_Filtro);
		private ListView ovLV_Formulador => FindViewById<ListView>(Resource.Id.ovLV_Formulador);
		private TextView ovLB_Busca => FindViewById<TextView>(Resource.Id.ovLB_Busca);
		private EditText ovTXT_Data => FindViewById<EditText>(Resource.Id.ovTXT_Data);
		private AutoCompleteTextView ovTXT_Busca => FindViewById<AutoCompleteTextView>(Resource.Id.ovTXT_Busca);
		private LinearLayout ovEmptyMessage => FindViewById<LinearLayout>(Resource.Id.ovEmptyMessage);

		protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

			SetContentView(Resource.Layout.activity_consulta_formulador);

			this.RGP_Filtro.CheckedChange += RGP_Filtro_CheckedChange;
			this.ovTXT_Busca.Enabled = true;
			this.ovTXT_Busca.ItemClick += OvTXT_Busca_ItemClick;
			this.ovTXT_Busca.TextChanged += OvTXT_Busca_TextChanged;
			// The date filter starts as the current date from Contexto, in short date format.
			this.ovTXT_Data.Text = Contexto.Instance.DataHoraAtual.Date.ToShortDateString();
			this.ovTXT_Data.Enabled = true;
			this.ovTXT_Data.Click += ovTXT_Data_Click;
			this.ovLV_Formulador.ItemClick += OvLV_Formulador_ItemClick;
			

			SetProgressBarIndeterminateVisibility(true);
			try
			{
				await CarregaClientes();
				// Set before PreencheLista, because PreencheLista returns without querying while
				// loaded is false.
				this.loaded = true;
				await PreencheLista();
			}
			finally
			{
				SetProgressBarIndeterminateVisibility(false);
				// Set again in finally so that later filter events can still query even if loading
				// failed.
				this.loaded = true;
			}
		}

		private void OvLV_Formulador_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// The tapped record is stored in FormuladorDAO.Formulado before the viewing activity
			// starts, so the value must be set before the Intent is opened.
			FormuladorDAO.Formulado = ObjectTypeHelper.Cast<Formulador>(e.Parent.GetItemAtPosition(e.Position));
			DroidUtils.AbreActivity(new Intent(this, typeof(FormuladorVisualizarFormulaActivity)));
		}

		

		private async Task CarregaClientes()
		{
			
				// Passes an empty partner name to the partner lookup.
				List<Parceiro> lsParceiros = await new BuscaParceiroBO().GetListParceirosDoUsuarioSuperiorAsync(parceiroNome: "");
				this.parceirosDisponiveis = lsParceiros;

				this.ovLB_Busca.Text = GetString(Resource.String.parceiro);
				this.ovTXT_Busca.Text = null;
				this.ovTXT_Busca.Adapter = CRMActivity.getArrayAdapter(this, this.parceirosDisponiveis);

				// Switching to partner mode drops the city list and city id, so only a partner can
				// be used as the filter.
				this.cidadesDisponiveis = null;
				this.IDCidade = null;
		}

		private async Task CarregaCidades()
		{
			List<Cidade> lsCidades = await new CidadeBO().GetListCidadesPorUsuarioAsync(mostraCidadesSemParceiro: true);
			this.cidadesDisponiveis = lsCidades;

			this.ovLB_Busca.Text = GetString(Resource.String.Cidade);
			this.ovTXT_Busca.Text = null;
			this.ovTXT_Busca.Adapter = CRMActivity.getArrayAdapter(this, this.cidadesDisponiveis);

			// Mirrors CarregaClientes: entering city mode clears the partner list and partner id.
			this.parceirosDisponiveis = null;
			this.IDParceiro = null;
		}

		private async void RGP_Filtro_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
		{
			SetProgressBarIndeterminateVisibility(true);
			try
			{
				// The mode is read from the clients radio button, so any other checked option
				// means city mode.
				this.buscaPorClientes = this.RBT_Clientes.Checked;

				if (buscaPorClientes)
					await CarregaClientes();
				else
					await CarregaCidades();
			}
			finally
			{
				SetProgressBarIndeterminateVisibility(false);
			}
		}

		private async Task PreencheLista()
		{
			if (!loaded) return;

			// The date text goes to the query as ParseDateTime returns it, including after the
			// date has been cleared to an empty string.
			var data = ovTXT_Data.Text.ParseDateTime();
			var LSFormulador = await new FormuladorBO().GetFormuladosAsync(
				 this.IDCidade
				,this.IDParceiro
				,data
				,buscaPorClientes ? TipoBuscaFormulador.cliente : TipoBuscaFormulador.cidade
				);

			// When the query returns zero records, the empty-state panel is shown instead of the
			// list.
			this.ovEmptyMessage.Visibility = LSFormulador.Count > 0 ? ViewStates.Gone : ViewStates.Visible;

			// The adapter type follows the current mode, so the list is rebuilt whenever the mode
			// or a filter changes.
			if (buscaPorClientes)
				this.ovLV_Formulador.Adapter = new FormuladorConsultaListaFormuladosClienteAdapter(this, LSFormulador);
			else
				this.ovLV_Formulador.Adapter = new FormuladorConsultaListaFormuladosCidadeAdapter(this, LSFormulador);
		}

		private async void OvTXT_Busca_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			SetProgressBarIndeterminateVisibility(true);
			try
			{
				if (buscaPorClientes)
				{
					var parceiro = ObjectTypeHelper.Cast<Parceiro>(e.Parent.GetItemAtPosition(e.Position));
					this.IDCidade = null;
					// The null-conditional leaves IDParceiro null if the cast yields null, so the
					// query runs with no partner filter.
					this.IDParceiro = parceiro?.IDParceiro;
				}
				else
				{
					var cidade = ObjectTypeHelper.Cast<Cidade>(e.Parent.GetItemAtPosition(e.Position));
					this.IDCidade = cidade?.IDCidade;
					this.IDParceiro = null;
				}
				await PreencheLista();
			}
			finally
			{
				SetProgressBarIndeterminateVisibility(false);
			}
		}

		private async void OvTXT_Busca_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
		{
			// Only emptying the field re-queries, and it clears both ids. Typing text alone never
			// runs a query; a suggestion must be picked.
			if (this.ovTXT_Busca.Text.Trim().Length == 0)
			{
				SetProgressBarIndeterminateVisibility(true);
				try
				{
					this.IDCidade = null;
					this.IDParceiro = null;
					await PreencheLista();
				}
				finally
				{
					SetProgressBarIndeterminateVisibility(false);
				}
			}
		}

		private void ovTXT_Data_Click(object sender, EventArgs e)
		{
			var dataStr = (sender as EditText).Text;
			// An empty or unparseable field opens the picker on the current date.
			var data = dataStr.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
			DatePickerDialog dataPicker = new DatePickerDialog(this, delegate (object picker, DatePickerDialog.DateSetEventArgs arg)
			{
				data = arg.Date;
			}, data.Year, data.Month - 1, data.Day);
			dataPicker.SetButton(base.GetString(Resource.String.button_ok),
				async delegate (object s1, DialogClickEventArgs s2)
				{
					SetProgressBarIndeterminateVisibility(true);
					try
					{
						// The confirmed value is read from the picker itself and written back in
						// short date format before the list reloads.
						this.ovTXT_Data.Text = dataPicker.DatePicker.DateTime.ToShortDateString();
						await PreencheLista();
					}
					finally
					{
						SetProgressBarIndeterminateVisibility(false);
					}
				});

			dataPicker.SetButton2(base.GetString(Resource.String.label_limpar),
				async delegate (object s1, DialogClickEventArgs s2)
				{
					SetProgressBarIndeterminateVisibility(true);
					try
					{
						// The clear button empties the date text and reloads the list.
						this.ovTXT_Data.Text = "";
						await PreencheLista();
					}
					finally
					{
						SetProgressBarIndeterminateVisibility(false);
					}
				});

			dataPicker.Show();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (FechandoActivity()) return false;

			this.MenuInflater.Inflate(Resource.Menu.ActivityMenu, menu);
			// Shows the new-Formulador action that OnOptionsItemSelected handles.
			menu.FindItem(Resource.Id.action_novo_formulador).SetVisible(true);

			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.action_novo_formulador)
			{
				// After opening the creation screen, the base handler still receives the item.
				DroidUtils.AbreActivity(new Intent(this, typeof(FormuladorActivity)));
			}
			return base.OnOptionsItemSelected(item);
		}
	}
}
