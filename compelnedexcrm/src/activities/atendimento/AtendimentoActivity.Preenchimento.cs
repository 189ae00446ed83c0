/*
 * Loads a stored visit into RegraAtendimento.atendimento, fills the form from it, and handles the
 * pickers for city, customer, contact, location and visit type. State is shared through fields.
 * CarregaDadosAtendimento sets parceiroSelecionado, tipoAtendimentoSelecionado and
 * localSelecionado, which PreencheCampos and the pickers then read. OnCreateOptionsMenu stores the
 * menu that the click handlers and OcultarCampos use, so it must run before them. Choosing a city
 * filters the customer picker, and choosing a customer resets the location list.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container.POMarketing;

using com.pelnedex.crm.arquitetura.cm.geral;

using AlertDialog = Android.App.AlertDialog;

using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.cidade;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.arquitetura.repository.tipoatendimento;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;


using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views.InputMethods;
using CommunityToolkit.Mvvm.Input;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.contracts.cidade;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.cidade;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.tipoatendimento;
using Fragment = Android.Support.V4.App.Fragment;
using FragmentManager = Android.Support.V4.App.FragmentManager;

namespace com.pelnedex.crm.activities.atendimento
{
	public partial class AtendimentoActivity : CRMActivity
	{
		/// <summary>
		/// Loads the record for idAtendimento, then derives the selected customer, visit type and
		/// location from it, and finally shows or hides fields. A missing record skips the
		/// derivations and calls OcultarCampos with Ocultar false. Any exception is reported, shown
		/// as a message and swallowed, so an awaiting caller never sees this fail.
		/// </summary>
		async System.Threading.Tasks.Task CarregaDadosAtendimento()
		{
			try
			{
				SetProgressBarIndeterminateVisibility(true);
				RegraAtendimento.atendimento = await this.atendimentoDAO.GetPorIDAsync(this.idAtendimento.Value);
				if (RegraAtendimento.atendimento != null)
				{
					if (PlanejamentoAtividades != null)
					{
						// This makes OcultarCampos' first argument true. Because
						// PlanejamentoAtividades is non-null here, its second argument is true
						// too, so the rows stay visible and only OcultarMenusLead gets true.
						RegraAtendimento.atendimento.PlanejamentoAtividade = true;
						RegraAtendimento.atendimento.PlanejamentoVisualizar = VeioDoPlanejamento;
					}
					// When opened from the agenda, idAgenda keeps its current value; otherwise it
					// is taken from the record.
					if (!_fromAgenda)
					{
						this.idAgenda = RegraAtendimento.atendimento.idAgenda;
					}
					// Keeps the start date as loaded, before any edit made in the form.
					this.dataInicioAnterior = RegraAtendimento.atendimento.dataInicio;
					List<Parceiro> parceiros = await parceiroDAO.findParceirosDoUsuarioAsync(RegraAtendimento.atendimento.idParceiro, null, true);
					this.parceiroSelecionado = parceiros.FirstOrDefault();
					// When the lookup returns no customer, a Parceiro is rebuilt from the id,
					// name, lock and lead stored on the record itself.
					if (this.parceiroSelecionado == null)
					{
						this.parceiroSelecionado = new Parceiro() { idParceiro = RegraAtendimento.atendimento.idParceiro, nome = RegraAtendimento.atendimento.parceiro_nome, bloqueio = RegraAtendimento.atendimento.parceiro_bloqueio, IDLead = RegraAtendimento.atendimento.IDLead };
					}
					else
					{
						// A found customer keeps its own IDLead unless the record carries one,
						// which then overrides it.
						if (RegraAtendimento.atendimento.IDLead != null)
						{
							parceiroSelecionado.IDLead = RegraAtendimento.atendimento.IDLead;
						}
					}
					if (RegraAtendimento.atendimento.idTipoAtendimento != null)
					{
						// listTipoAtendimento must already be filled. An id not in it falls back
						// to a TipoAtendimento built from the record's id and description, so the
						// saved type still shows.
						this.tipoAtendimentoSelecionado = listTipoAtendimento.Where(x => x.idTipoAtendimento == RegraAtendimento.atendimento.idTipoAtendimento).FirstOrDefault();
						if (this.tipoAtendimentoSelecionado == null)
						{
							this.tipoAtendimentoSelecionado = new TipoAtendimento
							{
								idTipoAtendimento = RegraAtendimento.atendimento.idTipoAtendimento.Value,
								descricao = RegraAtendimento.atendimento.tipo_atendimento_descricao
							};
						}
					}
					if (RegraAtendimento.atendimento.idLocal != null)
					{
						// Becomes null if the lookup finds nothing, in which case the location
						// text is left unchanged.
						this.localSelecionado = await localDAO.GetPorIDAsync(RegraAtendimento.atendimento.idLocal.Value);
						if (this.localSelecionado != null)
						{
							this.ovTXT_Local.Text = this.localSelecionado.descLocal;
						}
					}
				}
				// Ocultar is true when the record has a lead or is marked as planned. Example:
				// IDLead set with PlanejamentoAtividades null hides the customer, contact,
				// location and address rows.
				OcultarCampos((RegraAtendimento.atendimento != null && (RegraAtendimento.atendimento.IDLead != null || RegraAtendimento.atendimento.PlanejamentoAtividade)), PlanejamentoAtividades != null);
				SetProgressBarIndeterminateVisibility(false);
			}
			catch (Exception ex)
			{
				DCUtils.EnviaInsights(ex);
				Log("CATCH| OnCreate() 1");
				DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
				SetProgressBarIndeterminateVisibility(false);
				return;
			}
		}

		/// <summary>
		/// Uses the caller's parceiro for the name and the checks at the end, so parceiro must be
		/// non-null. Type and location resolved by CarregaDadosAtendimento override the record's
		/// texts. Without a loaded record, only the date and time enabled states are set.
		/// </summary>
		private void PreencheCampos(Parceiro parceiro)
		{
			if (RegraAtendimento.atendimento != null)
			{
				ovTXT_Cidade.Enabled = false;
				this.ovTXT_Produtor.Text = parceiro.nome;
				this.ovTXT_Contato.Text = RegraAtendimento.atendimento.contato;
				this.ovTXT_TipoAtendimento.Text = RegraAtendimento.atendimento.tipo_atendimento_descricao;
				// dataInicio shows as a short date in the device culture. horaInicio and horaFim
				// are parsed by Convert.ToDateTime and shown as 24-hour "HH:mm", e.g. "14:05".
				this.ovTXT_Data.Text = Convert.ToDateTime(RegraAtendimento.atendimento.dataInicio).ToShortDateString();
				this.ovTXT_Hora.Text = RegraAtendimento.atendimento.horaInicio != null ? Convert.ToDateTime(RegraAtendimento.atendimento.horaInicio).ToString("HH:mm") : "";
				this.ovTXT_Cidade.Enabled = this.ovTXT_Produtor.Enabled = false;
				// The start date is editable only when habilitarDataInicio allows it, while the
				// start time is always enabled.
				this.ovTXT_Data.Enabled = this.habilitarDataInicio;
				this.ovTXT_Hora.Enabled = true;
				this.ovTXT_Endereco.Text = RegraAtendimento.atendimento.endereco;
				if (RegraAtendimento.atendimento.dataFim != null)
				{
					this.ovTXT_DataTermino.Text = Convert.ToDateTime(RegraAtendimento.atendimento.dataFim).ToShortDateString();
				}
				if (!string.IsNullOrEmpty(RegraAtendimento.atendimento.horaFim))
				{
					this.ovTXT_HoraTermino.Text = Convert.ToDateTime(RegraAtendimento.atendimento.horaFim).ToString("HH:mm");
				}
				// Replaces the record's tipo_atendimento_descricao written above whenever a
				// TipoAtendimento was resolved.
				if (this.tipoAtendimentoSelecionado != null)
				{
					this.ovTXT_TipoAtendimento.Text = this.tipoAtendimentoSelecionado.descricao;
				}
				if (RegraAtendimento.atendimento.idLocal != null && this.localSelecionado != null)
				{
					this.ovTXT_Local.Text = this.localSelecionado.descLocal;
				}
			}
			else
			{
				this.ovTXT_Data.Enabled = this.habilitarDataInicio;
				this.ovTXT_Hora.Enabled = true;
			}

			// Only dates are compared, so a due date of yesterday opens the red dialog and today's
			// does not. In that case the three checks run only from the dialog's callback.
			if (parceiro.dataVencimento != null && parceiro.dataVencimento.Value.Date < DateTime.Now.Date)
			{
				this.abreConfirmacao(Resource.Style.DialogStyleAlert_Red, string.Format(GetString(Resource.String.txt_parceiro_vencido), MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.txt_Produtor)), parceiro.dataVencimento.Value.Date.ToShortDateString()), (x, y) =>
				{
					this.VerificaPropriedadesSemPontos(parceiro.idParceiro);
					this.VerificaLocaisSemPontos(parceiro.idParceiro);
					this.VerificaPropriedadesComReservatorioIrregular(parceiro.idParceiro);
				});
			}
			else
			{
				// The checks take the customer passed in, as the loaded visit may be null.
				this.VerificaPropriedadesSemPontos(parceiro.idParceiro);
				this.VerificaLocaisSemPontos(parceiro.idParceiro);
				this.VerificaPropriedadesComReservatorioIrregular(parceiro.idParceiro);
			}
		}

		/// <summary>
		/// Hides the questionnaire link and the four rows only when IsPlanejamento is false.
		/// Otherwise the rows are shown, but the questionnaire link keeps its current visibility.
		/// OcultarMenusLead always gets the raw Ocultar with the current menu field.
		/// </summary>
		void OcultarCampos(bool Ocultar, bool IsPlanejamento = false)
		{
			if (Ocultar && !IsPlanejamento)
			{
				ovLL_QuestionarioPendente.Visibility = ViewStates.Gone;
				ovBL_Parceiro_Ic.Visibility = ViewStates.Gone;
				ovTR_Contato.Visibility = ViewStates.Gone;
				ovTR_Local.Visibility = ViewStates.Gone;
				ovTR_Endereco.Visibility = ViewStates.Gone;
			}
			else
			{
				ovBL_Parceiro_Ic.Visibility = ViewStates.Visible;
				ovTR_Contato.Visibility = ViewStates.Visible;
				ovTR_Local.Visibility = ViewStates.Visible;
				ovTR_Endereco.Visibility = ViewStates.Visible;
			}
			OcultarMenusLead(menu, Ocultar);
		}
		/// <summary>
		/// The end date and time are disabled only when an end date is already filled; otherwise
		/// their state is left as is.
		/// </summary>
		void BloqueiaCampos()
		{
			this.ovTXT_Produtor.Enabled = false;
			this.ovTXT_Data.Enabled = false;
			this.ovTXT_Hora.Enabled = false;
			this.ovTXT_TipoAtendimento.Enabled = false;
			this.ovTXT_Contato.Enabled = false;
			this.ovTXT_Local.Enabled = false;
			this.ovTXT_Cidade.Enabled = false;
			this.ovTXT_Endereco.Enabled = false;
			if (this.ovTXT_DataTermino.Text != null && this.ovTXT_DataTermino.Text != "")
			{
				this.ovTXT_DataTermino.Enabled = false;
				this.ovTXT_HoraTermino.Enabled = false;
			}
		}

		#region Eventos dos botoes
		void ovIB_Limpar_Click(object sender, EventArgs e)
		{
			// The enabled state of mi_ok serves as the form's editable flag; this and the next two
			// handlers do nothing when it is off.
			if (menu.FindItem(Resource.Id.mi_ok).IsEnabled)
			{
				this.ovTXT_Contato.Text = null;
			}
		}
		void ovIB_Selecionar_Click(object sender, EventArgs e)
		{
			if (menu.FindItem(Resource.Id.mi_ok).IsEnabled)
			{
				List<string> listaString = new List<string>();
				// With no customer selected, the picker opens with an empty list.
				if (parceiroSelecionado != null)
				{
					listaString = parceiroDAO.GetContatosAtendimentoString(this.parceiroSelecionado.idParceiro);
				}
				this.abreSeletorPopup<DBNull>(GetString(Resource.String.txt_title_Contatos), listaString, (View)sender, (s1, e1) =>
				{
					var item = e1.Parent.GetItemAtPosition(e1.Position);
					this.ovTXT_Contato.Text = item.ToString();
				}, () => System.DBNull.Value);
			}
		}
		void ovLL_QuestionarioPendente_Click(object sender, EventArgs e)
		{
			if (menu.FindItem(Resource.Id.mi_ok).IsEnabled)
			{
				ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
				ovTL_Parent.RequestFocus();
				AssociaValoresCampos();
				Intent it = new Intent(this, typeof(global::com.pelnedex.crm.activities.questionario.ConsultaQuestionarioActivity));
				it.PutExtra("idParceiro", this.parceiroSelecionado.idParceiro.ToString());
				// parceiroSelecionado must be non-null here. A new visit sends idAtendimento as 0
				// through GetValueOrDefault and takes the date from the text field instead of the
				// record.
				it.PutExtra("idAtendimento", this.idAtendimento.GetValueOrDefault().ToString());
				it.PutExtra("dataAtendimento", RegraAtendimento.atendimento == null ? this.ovTXT_Data.Text : RegraAtendimento.atendimento.dataInicio.ToString());
				StartActivityForResult(it, 0);
			}
		}
		async void ovTXT_Cidade_Click(object sender, EventArgs e)
		{
			// Picking a city clears the customer text, because the customer picker filters by
			// this.cidade. Clearing the city resets cidade to null.
			List<Cidade> listaCidades = this.cidadeRepo.findCidadesUsuario();
			abreSeletorPopup<DBNull>(Resource.String.txt_hint_txt_Cidade, listaCidades, (View)sender, (s1, e1) =>
			{
				var item = e1.Parent.GetItemAtPosition(e1.Position);
				this.cidade = ObjectTypeHelper.Cast<Cidade>(item);
				this.ovTXT_Cidade.Text = this.cidade.descricao;
				this.ovTXT_Produtor.Text = null;
			}, () => DBNull.Value, null, (s1, e1) =>
			{
				this.cidade = null;
			});
		}
		async void ovTXT_Produtor_Click(object sender, EventArgs e)
		{
			const int LIMIT = 300;
			// At most 300 customers are requested. IdCidade is null when no city was picked and is
			// passed as is.
			long? IdCidade = this.cidade?.idCidade;
			parceList = await DroidUtils.EditTextTask(() => parceiroDAO.findParceiroAsync(IdCidade, null, true, LIMIT), sender as EditText);
			this.abreSeletorPopupLimitado(nomenclaturaParceiro, parceList, (View)sender, (s1, e1) =>
			{
				var item = e1.Parent.GetItemAtPosition(e1.Position);
				this.parceiroSelecionado = item.Cast<Parceiro>();
				// The previous customer's locations and the location picked among them are dropped.
				this.localList = null;
				this.localSelecionado = null;
				this.ovTXT_Local.Text = null;
				this.ovTXT_Endereco.Text = null;
				// The returned task is not awaited, but the method contains no await, so it
				// completes synchronously before this callback returns.
				CarregaDadoDoParceiro();
				return;
			}, (text) =>
			{
				// The text callback returns null for every input.
				return null;
			});
		}

		/// <summary>
		/// One contact is used as is. With two, each one differing from the customer's name is
		/// written, so the last such wins; if both equal the name, the previous text stays. Zero or
		/// three or more contacts blank the field. Example: ["contact A", customer name] gives
		/// "contact A".
		/// </summary>
		async System.Threading.Tasks.Task CarregaDadoDoParceiro()
		{
			List<string> listaContatos = parceiroDAO.GetContatosAtendimentoString(this.parceiroSelecionado.idParceiro);
			if (listaContatos.Count == 1)
			{
				this.ovTXT_Contato.Text = listaContatos[0].ToString();
			}
			else if (listaContatos.Count == 2)
			{
				for (int i = 0; i < listaContatos.Count; i++)
				{
					if (listaContatos[i].ToString() != this.parceiroSelecionado.nome)
					{
						this.ovTXT_Contato.Text = listaContatos[i].ToString();
					}
				}
			}
			else
			{
				this.ovTXT_Contato.Text = "";
			}

			this.ovTXT_Produtor.Text = this.parceiroSelecionado.nome;
		}

		async void ovTXT_Local_Click(object sender, EventArgs e)
		{
			// The location list is per customer, so a customer must be picked first.
			if (this.parceiroSelecionado == null)
			{
				DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.MSG_00007, GetString(Resource.String.txt_hint_txt_Produtor)));
				return;
			}

			// Locations are fetched once per customer and then cached; picking a customer drops the
			// cached list.
			if (localList == null || localList.Count == 0)
				localList = await DroidUtils.ExecuteTask(() => localDAO.findLocaisPorParceiroAtendimento(this.parceiroSelecionado.idParceiro, true));
			// Picking fills both description and address, and clearing blanks both along with the
			// selection.
			this.abreSeletorPopup<DBNull>("Local", localList, (View)sender, (s1, e1) =>
			{
				var item = e1.Parent.GetItemAtPosition(e1.Position);
				this.localSelecionado = ObjectTypeHelper.Cast<Local>(item);
				this.ovTXT_Local.Text = this.localSelecionado.descLocal;
				this.ovTXT_Endereco.Text = this.localSelecionado.endereco;
			}, () => DBNull.Value, null, (s1, e1) =>
			{
				this.localSelecionado = null;
				this.ovTXT_Local.Text = null;
				this.ovTXT_Endereco.Text = null;
			});
		}

		/// <summary>
		/// Clearing resets only tipoAtendimentoSelecionado; the field's text is left as it was.
		/// </summary>
		void ovTXT_TipoAtendimento_Click(object sender, EventArgs e)
		{
			this.abreSeletorPopup<DBNull>(Resource.String.txt_hint_txt_Tipo, this.listTipoAtendimento, (View)sender, (s1, e1) =>
			{
				var item = e1.Parent.GetItemAtPosition(e1.Position);
				this.tipoAtendimentoSelecionado = ObjectTypeHelper.Cast<TipoAtendimento>(item);
				this.ovTXT_TipoAtendimento.Text = this.tipoAtendimentoSelecionado.descricao;
			}, () => DBNull.Value, null, (s2, e2) =>
			{
				this.tipoAtendimentoSelecionado = null;
			});
		}
		#endregion
		

		/// <summary>
		/// Returns false while the activity is closing, so no menu is shown and the menu field
		/// stays unset.
		/// </summary>
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (this.FechandoActivity())
				return false;

			this.menu = menu;
			this.MenuInflater.Inflate(Resource.Menu.main, menu);
			this.menu.FindItem(Resource.Id.mi_ok)?.SetVisible(true);

			// Delete and point items are adjusted only when idParceiroQuestionarioPosVenda is -1.
			// mi_ponto shows for a saved visit with point collection on and a missing latitude or
			// longitude.
			if (this.idParceiroQuestionarioPosVenda == -1)
			{
				this.menu.FindItem(Resource.Id.mi_excluir).SetVisible(this.idAtendimento != null);
				if (RegraAtendimento.atendimento != null)
				{
					this.menu.FindItem(Resource.Id.mi_ponto).SetVisible(this.idAtendimento != null && this.coletaPonto && (string.IsNullOrEmpty(RegraAtendimento.atendimento.latitude) || string.IsNullOrEmpty(RegraAtendimento.atendimento.longitude)));
				}
			}
			// Unlike CarregaDadosAtendimento, a lead on the selected customer or a non-null
			// PlanejamentoAtividades alone also makes Ocultar true here.
			OcultarCampos((((RegraAtendimento.atendimento != null && RegraAtendimento.atendimento.IDLead != null) || (this.parceiroSelecionado != null && this.parceiroSelecionado.IDLead != null)) || this.PlanejamentoAtividades != null), this.PlanejamentoAtividades != null);

			// When permiteEditarAtendimentoRetroativo is false, delete and mi_ok are hidden,
			// overriding the visibility set above.
			if (!permiteEditarAtendimentoRetroativo)
			{
				menu.FindItem(Resource.Id.mi_excluir).SetVisible(false);
				menu.FindItem(Resource.Id.mi_ok)?.SetVisible(false);
			}
			return base.OnCreateOptionsMenu(menu);
		}
	}
}
