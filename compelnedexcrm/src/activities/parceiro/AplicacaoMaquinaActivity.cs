/*
 * Edits one equipment-application link of the machine held in the shared RegraMaquina.maquina,
 * either a new link or an existing one chosen by the "IdMaquinaAplicacao" extra. OnCreate reads
 * the extras, and PreencheDados copies the matching entry from the machine's in-memory list into
 * the form. Tapping the description field loads candidate applications into a picker whose choice
 * fills maquinaAplicacao and AplicacaoSelecionada. Saving validates the form and rejects a
 * repeated application or a second principal entry before handing the record to
 * RegraMaquinaAplicacao. Deleting asks for confirmation first, and both save and delete end with
 * Result.Ok.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquina;
using CRM_Mobile.Data.com.pelnedex.arquitetura.regras.maquinahorimetro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.maquina;
using com.pelnedex.crm.arquitetura.repository.aplicacaoequipamento;
using com.pelnedex.crm.domain.aplicacaoequipamento;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.maquina;
using com.pelnedex.crm.domain.maquinaaplicacaoequipamento;
using com.pelnedex.crm.domain.maquinahorimetro;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.utils;
using System.Linq;

namespace com.pelnedex.crm.activities.parceiro
{
	[Activity(Label = "AplicacaoMaquinaActivity", ConfigurationChanges = (ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize))]
	public class AplicacaoMaquinaActivity : CRMActivity
	{
		/// <summary>
		/// Each access looks the view up again with FindViewById, so no reference is kept between
		/// calls.
		/// </summary>
		private TableLayout ovTL_Parent
		{
			get
			{
				return base.FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
			}
		}

		private EditText ovTXR_Descricao
		{
			get
			{
				return base.FindViewById<EditText>(Resource.Id.ovTXR_Descricao);
			}
		}

		private CheckBox ovCheckBox_ConsideraPotencial
		{
			get
			{
				return base.FindViewById<CheckBox>(Resource.Id.ovCheckBox_ConsideraPotencial);
			}
		}

		/// <summary>
		/// Starts with an empty record and an empty selection; OnCreate decides whether the record
		/// is new, and PreencheDados replaces both for an existing one.
		/// </summary>
		public AplicacaoMaquinaActivity() : base(2131560551, "", false, false)
		{
			this.maquinaAplicacaoDAO = MaquinaAplicacaoEquipamentoRepository.Instance;
			this._repAplicacaoEquipamento = AplicacaoEquipamentoRepository.Instance;
			this.maquinaAplicacao = new MaquinaAplicacaoEquipamento();
			this.AplicacaoSelecionada = new AplicacaoEquipamento();
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			if (base.FechandoActivity())
			{
				return;
			}
			base.SetContentView(Resource.Layout.ActConsultaAplicacaoMaquina);
			// A non-empty "IdMaquinaAplicacao" extra means an existing link is being edited;
			// without it the record is flagged new and PreencheDados leaves the form blank.
			if (!string.IsNullOrEmpty(base.Intent.GetStringExtra("IdMaquinaAplicacao")))
			{
				this.maquinaAplicacao.idMaquinaAplicacaoEquipamento = Convert.ToInt64(base.Intent.GetStringExtra("IdMaquinaAplicacao"));
				this.maquinaAplicacao.novo = false;
			}
			else
			{
				this.maquinaAplicacao.novo = true;
			}
			if (!string.IsNullOrEmpty(base.Intent.GetStringExtra("idMaquina")))
			{
				this.maquinaAplicacao.idMaquina = Convert.ToInt64(base.Intent.GetStringExtra("idMaquina"));
			}
			// The fields are filled before the form elements are collected from ovTL_Parent and
			// prepared for the validation that SalvarOuAtualizar runs.
			this.PreencheDados();
			CRMActivity.FormElements = CRMActivity.el.ItensMenu(this.ovTL_Parent, false, false, false);
			CRMActivity.fv.PrepareValidation(CRMActivity.FormElements, false, true, null);
			this.ovTXR_Descricao.Click += this.ovTXR_Descricao_Click;
		}

		/// <summary>
		/// Rebuilds the picker list on every tap. It offers the applications of the machine's
		/// product, or all applications when the product has none, minus those already used by
		/// another non-deleted entry of the same machine.
		/// </summary>
		private async void ovTXR_Descricao_Click(object sender, EventArgs e)
		{
			try
			{
				this.listSeletorAplicacao = await this._repAplicacaoEquipamento.GetAplicacoesEquipamentoPorProdutoAsync(RegraMaquina.maquina.idProduto);
				if (this.listSeletorAplicacao.Count == 0)
				{
					this.listSeletorAplicacao = await this._repAplicacaoEquipamento.GetAplicacoesEquipamentoAsync();
				}
				List<AplicacaoEquipamento> aplicacoes = new List<AplicacaoEquipamento>();
				foreach (AplicacaoEquipamento Item in this.listSeletorAplicacao)
				{
					IEnumerable<MaquinaAplicacaoEquipamento> listMaquinaAplicacaoEquipamento = RegraMaquina.maquina.listMaquinaAplicacaoEquipamento;
					int? usosDoTipo;
					if (listMaquinaAplicacaoEquipamento == null)
					{
						usosDoTipo = null;
					}
					else
					{
						// The entry being edited is excluded by id, so its own application stays
						// selectable. For example, if entry 5 uses application 3 and entry 5 is
						// being edited, application 3 counts 0 uses and is still listed.
						usosDoTipo = listMaquinaAplicacaoEquipamento.Where((MaquinaAplicacaoEquipamento o) => o.idMaquinaAplicacaoEquipamento != this.maquinaAplicacao.idMaquinaAplicacaoEquipamento && !o.excluido && o.idAplicacaoEquipamento == Item.Idaplicacaoequipamento).Count<MaquinaAplicacaoEquipamento>();
					}
					int? usos = usosDoTipo;
					int nenhumUso = 0;
					// A null list leaves usosDoTipo null, and the null check keeps every item in that
					// case.
					if (!((usos.GetValueOrDefault() > nenhumUso) & (usos != null)))
					{
						aplicacoes.Add(Item);
					}
				}
				// The selection callback stores the chosen item in AplicacaoSelecionada, copies
				// its id into the record and shows its description in the field.
				this.abreSeletorPopup<DBNull>(Resource.String.Aplicacoes, aplicacoes, (View)sender, delegate(object s1, AdapterView.ItemClickEventArgs e1)
				{
					this.AplicacaoSelecionada = ObjectTypeHelper.Cast<AplicacaoEquipamento>(e1.Parent.GetItemAtPosition(e1.Position));
					this.maquinaAplicacao.idAplicacaoEquipamento = this.AplicacaoSelecionada.Idaplicacaoequipamento;
					this.ovTXR_Descricao.Text = this.AplicacaoSelecionada.Descricao;
				}, delegate()
				{
					return DBNull.Value;
				}, null, null, null, true, false);
			}
			catch (Exception ex)
			{
				// Failures while loading or opening the picker are sent to EnviaInsights and shown
				// as a message instead of leaving the async void handler.
				DCUtils.EnviaInsights(ex, null, null, null);
				DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom, new object[0]);
			}
			return;
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (base.FechandoActivity())
			{
				return false;
			}
			base.MenuInflater.Inflate(Resource.Menu.MenuPadrao, menu);
			menu.FindItem(Resource.Id.action_save).SetVisible(true);
			// Delete is offered only when the record id differs from -1.
			menu.FindItem(Resource.Id.action_desative).SetVisible(this.maquinaAplicacao != null && this.maquinaAplicacao.idMaquinaAplicacaoEquipamento != -1L);
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			int itemId = item.ItemId;
			if (itemId != Resource.Id.action_desative)
			{
				if (itemId == Resource.Id.action_save)
				{
					// The screen closes only when saving succeeds; otherwise it stays open with
					// the message SalvarOuAtualizar showed.
					if (this.SalvarOuAtualizar())
					{
						base.SetResult(Result.Ok);
						base.Finish();
					}
				}
			}
			else
			{
				// Confirming calls RegraMaquinaAplicacao.Excluir, shows its message, and finishes
				// with Result.Ok whatever its success flag is; cancelling does nothing.
				this.abreConfirmacao(ref this.builder, Resource.String.msgconfirmacao, Resource.String.msg_EquipamentoAplicacaoExcluir, delegate(object s1, DialogClickEventArgs e1)
				{
					Tuple<bool, string> tuple = RegraMaquinaAplicacao.Excluir(this.maquinaAplicacao.idMaquinaAplicacaoEquipamento, true);
					DCUtils.MostraMensagem(string.Empty, tuple.Item2, DCMessagePosition.Bottom, new object[0]);
					base.SetResult(Result.Ok);
					base.Finish();
				}, delegate(object s1, DialogClickEventArgs e1)
				{
				}, false, false);
			}
			return base.OnOptionsItemSelected(item);
		}

		/// <summary>
		/// Returns true only when the rules layer reports success; each rejection shows a message
		/// and returns false.
		/// </summary>
		public bool SalvarOuAtualizar()
		{
			if (!CRMActivity.fv.Validate(CRMActivity.FormElements))
			{
				return false;
			}
			this.maquinaAplicacao.idAplicacaoEquipamento = this.AplicacaoSelecionada.Idaplicacaoequipamento;
			// The checkbox maps to Principal as 1 when checked and 0 when not.
			this.maquinaAplicacao.Principal = (long)(this.ovCheckBox_ConsideraPotencial.Checked ? 1 : 0);
			this.maquinaAplicacao.descricaoAplicacaoEquipamento = this.ovTXR_Descricao.Text;
			// Another non-deleted entry with the same application blocks saving. The record's own
			// id is excluded, so re-saving an unchanged entry passes.
			if (RegraMaquina.maquina.listMaquinaAplicacaoEquipamento.Where((MaquinaAplicacaoEquipamento m) => m.idAplicacaoEquipamento == this.maquinaAplicacao.idAplicacaoEquipamento && this.maquinaAplicacao.idMaquinaAplicacaoEquipamento != m.idMaquinaAplicacaoEquipamento && !m.excluido).Count<MaquinaAplicacaoEquipamento>() > 0)
			{
				DCUtils.MostraMensagem(string.Empty, base.GetString(Resource.String.msg_aplicacaoExistente), DCMessagePosition.Bottom, new object[0]);
				return false;
			}
			// Only one non-deleted entry may be principal. On a conflict the checkbox is cleared
			// and Principal reset to 0, so a second save goes through as non-principal.
			if (this.maquinaAplicacao.Principal == 1L && RegraMaquina.maquina.listMaquinaAplicacaoEquipamento.Where((MaquinaAplicacaoEquipamento m) => m.Principal == 1L && !m.excluido && this.maquinaAplicacao.idMaquinaAplicacaoEquipamento != m.idMaquinaAplicacaoEquipamento).Count<MaquinaAplicacaoEquipamento>() > 0)
			{
				DCUtils.MostraMensagem(string.Empty, base.GetString(Resource.String.msg_aplicacaoExisteSeraPrincipal), DCMessagePosition.Bottom, new object[0]);
				this.ovCheckBox_ConsideraPotencial.Checked = false;
				this.maquinaAplicacao.Principal = 0L;
				return false;
			}
			// Item1 is the success flag and Item2 the message, which is shown either way.
			Tuple<bool, string> tuple = RegraMaquinaAplicacao.SalvarOuAtualizar(this.maquinaAplicacao, true);
			DCUtils.MostraMensagem(string.Empty, tuple.Item2, DCMessagePosition.Bottom, new object[0]);
			return tuple.Item1;
		}

		private void PreencheDados()
		{
			if (this.maquinaAplicacao.novo)
			{
				return;
			}
			try
			{
				// The record becomes the list entry with the same id. If none matches,
				// FirstOrDefault yields null, and the next line throws into the catch.
				this.maquinaAplicacao = RegraMaquina.maquina.listMaquinaAplicacaoEquipamento.Where((MaquinaAplicacaoEquipamento s) => s.idMaquinaAplicacaoEquipamento == this.maquinaAplicacao.idMaquinaAplicacaoEquipamento).FirstOrDefault<MaquinaAplicacaoEquipamento>();
				this.AplicacaoSelecionada.Idaplicacaoequipamento = this.maquinaAplicacao.idAplicacaoEquipamento;
				this.AplicacaoSelecionada.Descricao = this.maquinaAplicacao.descricaoAplicacaoEquipamento;
				this.ovTXR_Descricao.Text = this.maquinaAplicacao.descricaoAplicacaoEquipamento;
				this.ovCheckBox_ConsideraPotencial.Checked = (this.maquinaAplicacao.Principal == 1L);
			}
			catch (Exception ex)
			{
				DCUtils.EnviaInsights(ex, null, null, null);
				DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom, new object[0]);
			}
		}

		/// <summary>
		/// Candidates from the most recent tap on the description field.
		/// </summary>
		private List<AplicacaoEquipamento> listSeletorAplicacao;

		/// <summary>
		/// Passed by ref to abreConfirmacao for the delete dialog.
		/// </summary>
		private AlertDialog.Builder builder;

		private MaquinaAplicacaoEquipamentoRepository maquinaAplicacaoDAO;

		private AplicacaoEquipamentoRepository _repAplicacaoEquipamento;

		/// <summary>
		/// The record being edited, shared by the form, the picker callback and the save.
		/// </summary>
		private MaquinaAplicacaoEquipamento maquinaAplicacao;

		/// <summary>
		/// The picker's choice; SalvarOuAtualizar takes the application id from here.
		/// </summary>
		private AplicacaoEquipamento AplicacaoSelecionada;
	}
}
