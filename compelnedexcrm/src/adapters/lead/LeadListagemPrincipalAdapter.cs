using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Drarator.Commom;
namespace com.pelnedex.crm.adapters.lead {
	internal class LeadListagemPrincipalAdapter : Android.Support.V4.View.PagerAdapter {
		List<CRM.Entidades.container.Lead.ContainerCadastroLeadListagem> ListaCompleta;
		List<ContainerKanbanLead> ContainerCadastroLeadListagem;
		CRM.Entidades.entidades.ConfiguradorLead config;

		global::com.pelnedex.crm.com.pelnedex.crm.activities.lead.LeadListagemActivity contexto;

		bool modoLista;

		List<CRM.Entidades.entidades.EtapaLead> Etapas;

		public LeadListagemPrincipalAdapter (global::com.pelnedex.crm.com.pelnedex.crm.activities.lead.LeadListagemActivity _contexto, List<CRM.Entidades.container.Lead.ContainerCadastroLeadListagem> _list, CRM.Entidades.entidades.ConfiguradorLead _config, bool _modoLista = true) {

			contexto = _contexto;
			ListaCompleta = _list;
			modoLista = _modoLista;
			config = _config;

			if (!modoLista) {
				Etapas = new CRM.Regras.regras.EtapaLeadBO (null, null).GetList ()
						.Where (e => e.Ativo)
						.OrderBy (e => e.Ordem)
						.ToList ();

				var _perdido = Etapas.Where (e => e.IDEtapaLead == -2).First ();
				Etapas.Remove (_perdido);
				Etapas.Add (_perdido);

				//conversao em kanban
				ContainerCadastroLeadListagem = new List<ContainerKanbanLead> ();

				foreach (var etapa in Etapas) {
					var x = new CRM.Entidades.container.Lead.ContainerCadastroLeadListagem ();

					x.IDEtapaLead = etapa.IDEtapaLead;
					x.Etapa = etapa.Descricao;

					ContainerCadastroLeadListagem.Add (new ContainerKanbanLead {

						List = new List<CRM.Entidades.container.Lead.ContainerCadastroLeadListagem> {
						x
					}
					});
				}
			}
			else {
				ContainerCadastroLeadListagem = new List<ContainerKanbanLead> {
					new ContainerKanbanLead {
						List = _list
					}
				};
			}
		}

		public override int Count {
			get {
				if (!modoLista)
					return ContainerCadastroLeadListagem.Count;
				else
					return 1;
			}
		}

		// Create the page for the given position.  The adapter is responsible
		// for adding the view to the container given here, although it only
		// must ensure this is done by the time it returns from
		// finishUpdate(Object).
		public override Java.Lang.Object InstantiateItem (Android.Views.ViewGroup convertView, int position) {

			var page = Android.Views.LayoutInflater.From (convertView.Context).Inflate (Resource.Layout.lead_listagem_pagina, convertView, false);

			if (ContainerCadastroLeadListagem != null && ContainerCadastroLeadListagem.Count > 0) {
				var item = ContainerCadastroLeadListagem [position];
				var lv_leadListagem = page.FindViewById<Android.Widget.ListView> (Resource.Id.lv_leadListagem);
				var semRegistroCadastro_Label = page.FindViewById<Android.Widget.TextView> (Resource.Id.semRegistroCadastro_Label);
				var semRegistro_TableRow = page.FindViewById<Android.Widget.TableRow> (Resource.Id.semRegistro_TableRow);

				var _listagemFiltrada = modoLista ? ListaCompleta :
							  ListaCompleta.Where (x => x.IDEtapaLead == item.List.FirstOrDefault ()?.IDEtapaLead).ToList ();
				
				if (semRegistro_TableRow != null) {
					if (_listagemFiltrada != null &&
					    _listagemFiltrada.Count > 0) {

						semRegistro_TableRow.Visibility = Android.Views.ViewStates.Gone;
						lv_leadListagem.Visibility = Android.Views.ViewStates.Visible;
					}
					else {
						lv_leadListagem.Visibility = Android.Views.ViewStates.Gone;
						semRegistro_TableRow.Visibility = Android.Views.ViewStates.Visible;
					}
				}

				lv_leadListagem.Adapter = new LeadListagemAdapter (
					contexto,
					_listagemFiltrada,
					config,
					!modoLista);

				if (!modoLista) {
					if (item.List.FirstOrDefault ()?.IDEtapaLead == -2) {
						semRegistroCadastro_Label.Text = TZ.TXT_CONVERTIDO ();
					}
					else {
						semRegistroCadastro_Label.Text = item.List.FirstOrDefault ()?.Etapa;
					}
				}

				lv_leadListagem.ItemClick += ovLV_Listagem_ItemClick;
			}

			convertView.AddView (page);
			return page;
		}

		void ovLV_Listagem_ItemClick (object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
		{
			CRM.Entidades.container.Lead.ContainerCadastroLeadListagem _note = global::com.pelnedex.crm.utils.ObjectTypeHelper.Cast<CRM.Entidades.container.Lead.ContainerCadastroLeadListagem> (e.Parent.GetItemAtPosition (e.Position));

			Android.Content.Intent _intent = new Android.Content.Intent (contexto, typeof (global::com.pelnedex.crm.com.pelnedex.crm.activities.lead.LeadActivity));

			global::com.pelnedex.crm.com.pelnedex.crm.activities.lead.LeadController.LeadSelecionado = _note.IDLead;

			if (_note.IDEtapaLead == -2) {
				global::com.pelnedex.crm.com.pelnedex.crm.activities.lead.LeadController.IsVisualizar = true;
			}

			global::com.pelnedex.crm.utils.DroidUtils.AbreActivity (_intent, 2);
		}

		// Remove a page for the given position.  The adapter is responsible
		// for removing the view from its container, although it only must ensure
		// this is done by the time it returns from finishUpdate(Object).
		public override void DestroyItem (Android.Views.View container, int position, Java.Lang.Object view)
		{
			container.JavaCast<Android.Support.V4.View.ViewPager> ().RemoveView (view as Android.Views.View);
		}

		public override bool IsViewFromObject (Android.Views.View view, Java.Lang.Object obj)
		{
			return view == obj;
		}

		public override Java.Lang.ICharSequence GetPageTitleFormatted (int position)
		{
			if (ContainerCadastroLeadListagem != null && ContainerCadastroLeadListagem.Count > 0 &&
				!modoLista) {

				if (ContainerCadastroLeadListagem [position].List.FirstOrDefault ()?.IDEtapaLead == -2) {
					return new Java.Lang.String (TZ.TXT_CONVERTIDO ());
				}else {
					return new Java.Lang.String (ContainerCadastroLeadListagem [position].List.FirstOrDefault ()?.Etapa);
				}
			}

			return null;
		}
	}

	internal class ContainerKanbanLead {
		public List<CRM.Entidades.container.Lead.ContainerCadastroLeadListagem> List { get; set; } = new List<CRM.Entidades.container.Lead.ContainerCadastroLeadListagem> ();
	}
}
