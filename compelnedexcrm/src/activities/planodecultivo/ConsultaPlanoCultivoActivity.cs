/*
 * Lists one partner's planting plans that are not marked excluido, optionally narrowed to a
 * property picked from a popup, and opens PlanoCultivoActivity to create a plan or edit a tapped
 * one. The ids arrive as string extras. Each refill reloads the plans from the repository into the
 * shared RegraAtendimento.atendimento, so edits made in the editor show up when OnActivityResult
 * refills the list. The property choices are fetched in the background on first use and cached.
 * The last tapped position is kept so the list can scroll back to it after a refill.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.planocultivo;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.planoplantio;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.contracts.planoplantio;
using com.pelnedex.crm.contracts.propriedade;
using com.pelnedex.crm.domain.planoplantio;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.utils;

using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.activities.planodecultivo
{
	[Activity(Label = "ConsultaPlanoCultivoActivity")]
	public class ConsultaPlanoCultivoActivity : CRMActivity
	{
		#region [ ATRIBUTOS / PROPRIEDADES ]
		/// <summary>
		/// Builds the partner term through MobileContext from a string resource; it fills the
		/// "producer not found" message.
		/// </summary>
		private string nomenclaturaParceiro { get { return MobileContext.Instance.getNomenclaturaProdutor(GetString(2131558977)); } }

		private long idParceiro;
		private long? idAtendimento;
		private long? idPropriedade;
		private global::com.pelnedex.crm.domain.propriedade.Propriedade propriedadeSelecionado;
		private List<global::com.pelnedex.crm.domain.propriedade.Propriedade> listSelectorPropriedade;
		/// <summary>
		/// Position of the last tapped plan; the list scrolls back to it only when it is above 10.
		/// </summary>
		private int ultimaPosicao = 0;

		private EditText ovTXT_Propriedade => FindViewById<EditText>(Resource.Id.ovTXT_propriedade);

		private ListView ovLV_PlanoCultivo => FindViewById<ListView>(Resource.Id.ovLV_planocultivo);

		private LinearLayout ovLL_empty => FindViewById<LinearLayout>(Resource.Id.ovLL_empty);

		private IPlanoPlantioRepository planoPlantioRep { get; set; } = PlanoPlantioRepository.Instance;

		/// <summary>
		/// Evaluated once, when the activity is constructed, from the current atendimento; it
		/// decides whether the new-plan menu item is shown.
		/// </summary>
		private bool permiteEditarAtendimentoRetroativo { get; set; } = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
		#endregion [ ATRIBUTOS / PROPRIEDADES ]

		public ConsultaPlanoCultivoActivity() : base(2131558503, "", true, false)
		{
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// Skips all setup when the base class reports that the activity is closing.
			if (FechandoActivity()) return;

			SetContentView(Resource.Layout.activity_planocultivo_lista);
			// A missing idParceiro extra is a null string, which Convert.ToInt64 turns into 0.
			idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

			// The optional ids stay null when their extra is absent or empty, and are then
			// forwarded to the editor as null extras.
			if (!Intent.GetStringExtra("idAtendimento").IsNullOrEmpty())
			{
				idAtendimento = Convert.ToInt64(Intent.GetStringExtra("idAtendimento"));
			}

			if (!Intent.GetStringExtra("idPropriedade").IsNullOrEmpty())
			{
				idPropriedade = Convert.ToInt64(Intent.GetStringExtra("idPropriedade"));
			}

			PreencheListPlanoCultivo();
			ovTXT_Propriedade.Click += ovTXT_Propriedade_Click;
			ovLV_PlanoCultivo.ItemClick += OvLV_PlanoCultivo_ItemClick;
		}

		private async void ovTXT_Propriedade_Click(object sender, EventArgs e)
		{
			IPropriedadeRepository propriedadeRep = PropriedadeRepository.Instance;

			// Queries only while the cache is null or empty, so an empty result is fetched again
			// on the next click.
			if ((listSelectorPropriedade ?? new List<global::com.pelnedex.crm.domain.propriedade.Propriedade>()).Count == 0)
			{
				listSelectorPropriedade = await DroidUtils
				.ExecuteTask(() =>
				propriedadeRep.findPropriedadesDoParceiro(idParceiro, false, false));
			}

			// Picking an item sets the property filter and shows its description in the field; the
			// last callback clears the filter. Both paths refill the list.
			abreSeletorPopup<DBNull>(2131558989, listSelectorPropriedade, (View)sender, (s1, e1) =>
			{
				global::Java.Lang.Object obj = e1.Parent.GetItemAtPosition(e1.Position);
				propriedadeSelecionado = obj.Cast<global::com.pelnedex.crm.domain.propriedade.Propriedade>();
				((EditText)sender).Text = propriedadeSelecionado.descricao;
				PreencheListPlanoCultivo();
			}, () => System.DBNull.Value, null, (s1, e1) =>
			{
				propriedadeSelecionado = null;
				PreencheListPlanoCultivo();
			});
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (this.FechandoActivity())
			{
				return false;
			}

			this.MenuInflater.Inflate(Resource.Menu.menu_atendimento, menu);
			menu.FindItem(Resource.Id.menu_novo_atendimento).SetVisible(this.permiteEditarAtendimentoRetroativo);

			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.menu_novo_atendimento)
			{
				// Creating a plan is refused when no partner is found for this id for the user; a
				// message with the partner term is shown instead.
				var parceiros = ParceiroRepository.Instance.findParceirosDoUsuario(idParceiro);
				if (parceiros.Count == 0)
				{
					DCUtils.MostraMensagem(messageFormat: string.Format(GetString(Resource.String.produtor_nao_encontrado), nomenclaturaParceiro), position: DCMessagePosition.Bottom);
					return base.OnOptionsItemSelected(item);
				}
				Intent intent = new Intent(this, typeof(PlanoCultivoActivity));
				intent.PutExtra("idParceiro", idParceiro.ToString());
				intent.PutExtra("idPropriedade", idPropriedade.HasValue ? idPropriedade.Value.ToString() : null);
				intent.PutExtra("idAtendimento", idAtendimento.HasValue ? idAtendimento.Value.ToString() : null);
				// The result comes back through OnActivityResult, which refills the list.
				this.StartActivityForResult(intent, 0);
			}
			return base.OnOptionsItemSelected(item);
		}

		private void OvLV_PlanoCultivo_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			ultimaPosicao = e.Position;

			PlanoPlantio item = e.Parent.GetItemAtPosition(e.Position).Cast<global::com.pelnedex.crm.domain.planoplantio.PlanoPlantio>();

			var intent = new Intent(this, typeof(PlanoCultivoActivity));
			intent.PutExtra("idParceiro", idParceiro.ToString());
			intent.PutExtra("idPropriedade", idPropriedade.HasValue ? idPropriedade.Value.ToString() : null);
			intent.PutExtra("idAtendimento", idAtendimento.HasValue ? idAtendimento.Value.ToString() : null);
			// Same extras as the new-plan path, plus the id of the tapped plan.
			intent.PutExtra("idPlanoPlantio", item.idPlanoPlantio.ToString());
			DroidUtils.AbreActivity(intent, 0);
		}

		private void PreencheListPlanoCultivo()
		{
			// Null when no property is selected, which turns off the property filter below.
			decimal? idPropriedadeSelecionado = propriedadeSelecionado?.idPropriedade;
			// Overwrites the shared atendimento's plan list on every refill.
			RegraAtendimento.atendimento.listPlanoPlantio = planoPlantioRep.findPlanoPlantio(idParceiro, null);

			// Plans marked excluido are always hidden. For example, with property 7 selected, only
			// plans whose idPropriedade equals 7 remain.
			var adapter = new PlanoCultivoAdapter(this, idPropriedadeSelecionado != null ?  RegraAtendimento.atendimento.listPlanoPlantio.Where(s => !s.excluido && s.idPropriedade == idPropriedadeSelecionado).ToList() : RegraAtendimento.atendimento.listPlanoPlantio.Where(s => !s.excluido).ToList());
			ovLV_PlanoCultivo.Adapter = adapter;

			// Shows the empty placeholder only when the filtered list has no rows.
			if (ovLV_PlanoCultivo.Adapter.Count > 0)
			{
				ovLL_empty.Visibility = ViewStates.Gone;
			} else ovLL_empty.Visibility = ViewStates.Visible;

			if (ultimaPosicao > 10)
			{
				// The 500 ms delay lets the list lay out the new adapter before it scrolls;
				// positions 0 to 10 are not restored.
				ovLV_PlanoCultivo.PostDelayed(() => ovLV_PlanoCultivo.SetSelection(ultimaPosicao), 500);
			}
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			// Refills for every requestCode and resultCode, so a cancelled edit also reloads the
			// list.
			PreencheListPlanoCultivo();

			base.OnActivityResult(requestCode, resultCode, data);
		}
	}
}
