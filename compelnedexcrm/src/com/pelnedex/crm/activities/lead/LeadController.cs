/*
 * Keeps the lead being edited in one static container, applies in-memory edits to it, and then
 * persists it. CarregaContainer must run first: it builds the container from stored data or as a
 * new lead, and the other methods read or change that shared instance until CleanUp sets it to
 * null. The timeline list is kept with the newest items on top and a separator item heading each
 * day. The add and remove methods put new items just under today's separator, create that
 * separator at index 0 when it is missing, and drop a separator left at the top with no items
 * under it. SalvarLead saves the lead in one transaction, optionally converts it, and passes the
 * non-separator timeline items to GerarLinhaDoTempo, which adds entries for changed fields and
 * writes or deletes each item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.DAO;
using CRM.Entidades.container.Lead;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using CRM.Entidades.entidades;
using System.Threading.Tasks;
using com.pelnedex.crm.utils;
using Android.Views;
using Drarator.Commom;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.lead
{
	/// <summary>
	/// All state is static, so there is one lead edit session per process, and callers on different
	/// screens share it.
	/// </summary>
	public class LeadController
	{
		/// <summary>
		/// Selection ids and the Kanban position are held for callers; CleanUp does not reset any
		/// of them.
		/// </summary>
		public static long? AnexoSelecionado;
		public static long? ProdutoSelecionado;
		public static long? NotaSelecionada;
		public static long? LeadSelecionado;

		/// <summary>
		/// Created by CarregaContainer and set to null by CleanUp; every method below dereferences
		/// it, so calling one after CleanUp without reloading throws NullReferenceException.
		/// </summary>
		public static ContainerCadastroLead ContainerCadastroLead { get; set; }
		public static bool IsVisualizar { get; set; }

		public static bool IsConverter { get; set; }

		public static bool AtualizarLinhaDoTempo { get; set; }

		public static int KanbanUltimaPosicao { get; set; }

		public static bool RemoverProduto( long IDLeadProduto)
		{

			try
			{

				// The product's inclusion entry is matched by comparing IdObjeto with the product
				// id as text.
				var produto = ContainerCadastroLead.LinhaDoTempo.Where(x => x.IdObjeto == IDLeadProduto.ToString() && x.TipoOperacao == TipoOporacaoLeadTimeLineEnum.InclusaoProduto).FirstOrDefault();

				if (produto != null)
				{
					// If no other non-separator item from a different IdOrigem shares the product
					// entry's date, that day's separator is taken out of the list so no empty day
					// heading remains. Items already flagged Excluido still count as other items
					// here.
					if (!ContainerCadastroLead.LinhaDoTempo.Any(a => a.DataHora.Date == produto.DataHora.Date && a.IdOrigem != produto.IdOrigem && a.Tipo != CRM.Entidades.entidades.ItemDCTimeLine.TipoItemTimeLine.Separador))
					{
						// First throws when the day has no separator; the catch below turns that
						// into a message and a false result.
						ContainerCadastroLead.LinhaDoTempo.Remove(ContainerCadastroLead.LinhaDoTempo.Where(x => x.DataHora.Date == produto.DataHora.Date && x.Tipo == CRM.Entidades.entidades.ItemDCTimeLine.TipoItemTimeLine.Separador).First());
					}

					// The entry stays in the list flagged Excluido, so GerarLinhaDoTempo later
					// deletes it from the store by its IdOrigem instead of saving it.
					produto.Excluido = true;

				}
				ContainerCadastroLead.Lead.LeadProdutos.Remove(ContainerCadastroLead.Lead.LeadProdutos.Where(x => x.IDLeadProduto == IDLeadProduto).FirstOrDefault());
			}
			catch (Exception ex)
			{
				// Any failure is shown to the user centred on screen, and the method reports false
				// instead of throwing.
				ex.Message.MostraMensagem(GravityFlags.Center);
				return false;
			}

			return true;

		}


		public static void DownLoadAnexo(LeadAnexo Anexo)
		{
			// SalvarEmDownloads returns whether the bytes were written; each outcome shows its own
			// centred message.
			if (Anexo.NomeAnexo.SalvarEmDownloads(Anexo.Anexo))
			{
				TZ.MSG_LEAD_ANEXO_BAIXADO_COM_SUCESSO().MostraMensagem(GravityFlags.Center);
			}
			else
			{
				TZ.MSG_LEAD_ANEXO_NAO_FOI_POSSIVEL_BAIXAR().MostraMensagem(GravityFlags.Center);
			}
		}

		public static void SalvarAnexo(List<LeadAnexo> Anexos)
		{
			// Set only when at least one new attachment is found, so the separator below is added
			// only when something was inserted under it.
			bool AdicionarNaLinhaDoTempo = false;
			// True when today already has a separator, meaning the new item
			// is not the first item of the day.
			bool temSeparadorDoDia = ContainerCadastroLead.LinhaDoTempo.Any(x => x.Tipo == CRM.Entidades.entidades.ItemDCTimeLine.TipoItemTimeLine.Separador && x.DataHora.Date == CRM.DAO.Contexto.Instance.DataHoraAtual.Date);
			// Position 1 puts the item directly under today's separator, which relies on that
			// separator sitting at index 0, where the methods here insert it.
			var posicaoNovoItem = temSeparadorDoDia ? 1 : 0;
			// Attachments with id 0 or -1 are treated as not yet added; already numbered
			// attachments are skipped and get no second timeline entry.
			foreach (LeadAnexo Anexo in Anexos.Where(x => !x.Excluido && (x.IDLeadAnexo == 0 || x.IDLeadAnexo == -1)))
			{
				AdicionarNaLinhaDoTempo = true;
				// Each new attachment gets its own id from LeadAnexoBO before the timeline entry
				// is built, because that entry stores the id as its IdObjeto.
				Anexo.IDLeadAnexo = new LeadAnexoBO().GetNextID();
				Anexo.DataHoraAlteracao = Contexto.Instance.DataHoraAtual;
				// Every new item goes into the same index, so later attachments end up above
				// earlier ones: with [Sep(today), X] and new A then B, the list becomes [Sep, A,
				// X] and then [Sep, B, A, X].
				ContainerCadastroLead.LinhaDoTempo.Insert(posicaoNovoItem, new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.AnexoInseridoNoLead, null, Anexo.NomeAnexo, Anexo.IDLeadAnexo.ToString()));
			}

			if (AdicionarNaLinhaDoTempo && !temSeparadorDoDia)
			{
				// When today had no separator, the items were inserted at 0, and the separator now
				// goes above them.
				ContainerCadastroLead.LinhaDoTempo.Insert(0, new LeadLinhaDoTempoBO().GerarSeparador(Contexto.Instance.DataHoraAtual));
			}
			// Two separators at the top mean the upper day has no items; index 0 is removed and
			// the older separator stays.
			if (ContainerCadastroLead.LinhaDoTempo.Count > 1 && ContainerCadastroLead.LinhaDoTempo[0].Tipo == CRM.Entidades.entidades.ItemDCTimeLine.TipoItemTimeLine.Separador && ContainerCadastroLead.LinhaDoTempo[1].Tipo == CRM.Entidades.entidades.ItemDCTimeLine.TipoItemTimeLine.Separador)
			{
				ContainerCadastroLead.LinhaDoTempo.RemoveAt(0);
			}
			// The lead's attachment list is replaced by the caller's list minus items flagged
			// Excluido.
			ContainerCadastroLead.Lead.LeadAnexos = Anexos.Where(x => !x.Excluido).ToList();
		}


		public static void RemoverAnexo(long IDLeadAnexo)
		{

			// Attachments that were never numbered are ignored, so nothing is removed and no
			// timeline entry is made for them.
			if (IDLeadAnexo == 0 || IDLeadAnexo == -1)
				return;

			// First throws InvalidOperationException when the lead has no attachment with this id;
			// it is read before the removal so its name can go into the removal entry.
			LeadAnexo Anexo = ContainerCadastroLead.Lead.LeadAnexos.First(x => x.IDLeadAnexo == IDLeadAnexo);

			ContainerCadastroLead.Lead.LeadAnexos.RemoveAll(x => x.IDLeadAnexo == IDLeadAnexo);

			bool temSeparadorDoDia = ContainerCadastroLead.LinhaDoTempo.Any(x => x.Tipo == CRM.Entidades.entidades.ItemDCTimeLine.TipoItemTimeLine.Separador && x.DataHora.Date == CRM.DAO.Contexto.Instance.DataHoraAtual.Date);
			var posicaoNovoItem = temSeparadorDoDia ? 1 : 0;

			ItemDCTimeLineLead InformacoesRecemIncluidas = null;
			// Finds the timeline entry that points at this attachment through IdObjeto; entries
			// with null or empty IdObjeto are skipped.
			if (ContainerCadastroLead.LinhaDoTempo.Any(x => !x.IdObjeto.IsNullOrEmpty() && x.IdObjeto.Equals(IDLeadAnexo.ToString())))
				InformacoesRecemIncluidas = ContainerCadastroLead.LinhaDoTempo.First(x => !x.IdObjeto.IsNullOrEmpty() && x.IdObjeto.Equals(IDLeadAnexo.ToString()));

			// An entry whose IDLead is 0 or -1 is dropped together with every other entry pointing
			// at the attachment, and no removal entry is added.
			if (InformacoesRecemIncluidas != null && (InformacoesRecemIncluidas.IDLead == 0 || InformacoesRecemIncluidas.IDLead == -1))
				ContainerCadastroLead.LinhaDoTempo.RemoveAll(x => !x.IdObjeto.IsNullOrEmpty() && x.IdObjeto.Equals(IDLeadAnexo.ToString()));
			else
			{
				// Otherwise a removal entry is recorded under today's separator.
				ContainerCadastroLead.LinhaDoTempo.Insert(posicaoNovoItem, new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.AnexoRemovidoDoLead, null, Anexo.NomeAnexo, null));

				if (InformacoesRecemIncluidas != null)
				{
					// The earlier entry is kept but unlinked: its IdObjeto is cleared and its
					// buttons are hidden, so it no longer refers to a removed attachment.
					InformacoesRecemIncluidas.IdObjeto = "";
					InformacoesRecemIncluidas.Opcoes.mostraBotoes = false;
				}
			}

			if (!temSeparadorDoDia)
			{
				// This runs even when nothing was inserted; the cleanup below then takes it out
				// again if the next item is also a separator.
				ContainerCadastroLead.LinhaDoTempo.Insert(0, new LeadLinhaDoTempoBO().GerarSeparador(Contexto.Instance.DataHoraAtual));
			}
			// Example: [Sep(today), Inc(5), Sep(yesterday), Y] with Inc dropped becomes
			// [Sep(today), Sep(yesterday), Y], and removing index 0 leaves [Sep(yesterday), Y].
			if (ContainerCadastroLead.LinhaDoTempo.Count > 1 && ContainerCadastroLead.LinhaDoTempo[0].Tipo == CRM.Entidades.entidades.ItemDCTimeLine.TipoItemTimeLine.Separador && ContainerCadastroLead.LinhaDoTempo[1].Tipo == CRM.Entidades.entidades.ItemDCTimeLine.TipoItemTimeLine.Separador)
			{
				ContainerCadastroLead.LinhaDoTempo.RemoveAt(0);
			}

		}

		public static bool SalvarNota(ItemDCTimeLineLead Nota)
		{
			// A note whose IdOrigem is already in the timeline is left as it is, and the call
			// still reports true.
			if (ContainerCadastroLead.LinhaDoTempo.Where(x => x.IdOrigem == Nota.IdOrigem).Any())
			{
				var ItemExistente = ContainerCadastroLead.LinhaDoTempo.Where(x => x.IdOrigem == Nota.IdOrigem).First();
				return true;
			}

			bool temSeparadorDoDia = ContainerCadastroLead.LinhaDoTempo.Any(x => x.Tipo == CRM.Entidades.entidades.ItemDCTimeLine.TipoItemTimeLine.Separador && x.DataHora.Date == CRM.DAO.Contexto.Instance.DataHoraAtual.Date);
			if (temSeparadorDoDia)
			{
				// Today's separator is taken out and a fresh one is put at index 0, so the note
				// can be placed at index 1 directly below it wherever the old separator was.
				ContainerCadastroLead.LinhaDoTempo.Remove(ContainerCadastroLead.LinhaDoTempo.Where(x => x.Tipo == CRM.Entidades.entidades.ItemDCTimeLine.TipoItemTimeLine.Separador && x.DataHora.Date == CRM.DAO.Contexto.Instance.DataHoraAtual.Date).First());
			}

			ContainerCadastroLead.LinhaDoTempo.Insert(0, new LeadLinhaDoTempoBO().GerarSeparador(CRM.DAO.Contexto.Instance.DataHoraAtual));
			ContainerCadastroLead.LinhaDoTempo.Insert(1, Nota);
			// Always returns true; a failure in the calls above throws instead.
			return true;
		}

		public static bool RemoverNota(long IDItemNota)
		{

			// A note that is not in the timeline counts as already removed.
			if (!ContainerCadastroLead.LinhaDoTempo.Where(x => x.IdOrigem == IDItemNota).Any())
				return true;

			ItemDCTimeLineLead Nota = ContainerCadastroLead.LinhaDoTempo.Where(x => x.IdOrigem == IDItemNota).First();

			// If the note is the only non-separator item of its date, that date's separator is
			// flagged Excluido; First throws when that date has no separator.
			if (!ContainerCadastroLead.LinhaDoTempo.Any(a => a.DataHora.Date == Nota.DataHora.Date && a.IdOrigem != Nota.IdOrigem && a.Tipo != CRM.Entidades.entidades.ItemDCTimeLine.TipoItemTimeLine.Separador))
			{
				// SalvarLead filters separators out before persisting, so this flag affects only
				// the in-memory list.
				ContainerCadastroLead.LinhaDoTempo.Where(x => x.DataHora.Date == Nota.DataHora.Date && x.Tipo == CRM.Entidades.entidades.ItemDCTimeLine.TipoItemTimeLine.Separador).First().Excluido = true;
			}

			// The note stays in the list flagged Excluido, and GerarLinhaDoTempo deletes it by
			// IdOrigem when the lead is saved.
			Nota.Excluido = true;

			return true;
		}

		public static void PreencheConverterContainer()
		{
			// TipoConverter starts at 2 and becomes 1 only when ConversoesPermitidas is Contato;
			// Prospect and any other value leave it at 2.
			ContainerCadastroLead.ContainerConverterLead.TipoConverter = 2;

			if (ContainerCadastroLead.ConfiguradorLead.ConversoesPermitidas == ConversoesPermitidasLeadEnum.Prospect)
			{
				ContainerCadastroLead.ContainerConverterLead.TipoConverter = 2;
			}

			if (ContainerCadastroLead.ConfiguradorLead.ConversoesPermitidas == ConversoesPermitidasLeadEnum.Contato)
			{
				ContainerCadastroLead.ContainerConverterLead.TipoConverter = 1;
			}

			// Copies the lead's contact, address, city and user fields into the conversion
			// container, which AtualizaContainerLeadComConverter copies back after editing.
			ContainerCadastroLead.ContainerConverterLead.Nome = ContainerCadastroLead.Lead.Nome;
			ContainerCadastroLead.ContainerConverterLead.Email = ContainerCadastroLead.Lead.Email;
			ContainerCadastroLead.ContainerConverterLead.HomePage = ContainerCadastroLead.Lead.HomePage;
			ContainerCadastroLead.ContainerConverterLead.Facebook = ContainerCadastroLead.Lead.Facebook;
			ContainerCadastroLead.ContainerConverterLead.Instagram = ContainerCadastroLead.Lead.Instagram;
			ContainerCadastroLead.ContainerConverterLead.Linkedin = ContainerCadastroLead.Lead.Linkedin;
			ContainerCadastroLead.ContainerConverterLead.Telefone = ContainerCadastroLead.Lead.Telefone;
			ContainerCadastroLead.ContainerConverterLead.Celular = ContainerCadastroLead.Lead.Celular;
			ContainerCadastroLead.ContainerConverterLead.Endereco = ContainerCadastroLead.Lead.Endereco;
			ContainerCadastroLead.ContainerConverterLead.Bairro = ContainerCadastroLead.Lead.Bairro;
			ContainerCadastroLead.ContainerConverterLead.CEP = ContainerCadastroLead.Lead.Cep;
			ContainerCadastroLead.ContainerConverterLead.IDCidade = ContainerCadastroLead.Lead.IDCidade;
			ContainerCadastroLead.ContainerConverterLead.CidadeEntidade = ContainerCadastroLead.Lead.CidadeEntidade;
			ContainerCadastroLead.ContainerConverterLead.IDUsuario = ContainerCadastroLead.Lead.IDUsuario;
			ContainerCadastroLead.ContainerConverterLead.UsuarioEntidade = ContainerCadastroLead.Lead.UsuarioEntidade;
			// UtilizaRUC is stored as a number converted from the mobile context's setting.
			ContainerCadastroLead.UtilizaRUC = Convert.ToInt32(arquitetura.cm.geral.MobileContext.Instance.getAtivaRuc());
		}

		public static void AtualizaContainerLeadComConverter()
		{
			// Reverse of PreencheConverterContainer: the edited conversion values overwrite the
			// lead's fields.
			ContainerCadastroLead.Lead.Nome = ContainerCadastroLead.ContainerConverterLead.Nome;
			ContainerCadastroLead.Lead.Email = ContainerCadastroLead.ContainerConverterLead.Email;
			ContainerCadastroLead.Lead.HomePage = ContainerCadastroLead.ContainerConverterLead.HomePage;
			ContainerCadastroLead.Lead.Facebook = ContainerCadastroLead.ContainerConverterLead.Facebook;
			ContainerCadastroLead.Lead.Instagram = ContainerCadastroLead.ContainerConverterLead.Instagram;
			ContainerCadastroLead.Lead.Linkedin = ContainerCadastroLead.ContainerConverterLead.Linkedin;
			ContainerCadastroLead.Lead.Telefone = ContainerCadastroLead.ContainerConverterLead.Telefone;
			ContainerCadastroLead.Lead.Celular = ContainerCadastroLead.ContainerConverterLead.Celular;
			ContainerCadastroLead.Lead.Endereco = ContainerCadastroLead.ContainerConverterLead.Endereco;
			ContainerCadastroLead.Lead.Bairro = ContainerCadastroLead.ContainerConverterLead.Bairro;
			ContainerCadastroLead.Lead.Cep = ContainerCadastroLead.ContainerConverterLead.CEP;
			ContainerCadastroLead.Lead.IDCidade = ContainerCadastroLead.ContainerConverterLead.IDCidade;
			ContainerCadastroLead.Lead.CidadeEntidade = ContainerCadastroLead.ContainerConverterLead.CidadeEntidade;
			// Value throws InvalidOperationException when the conversion container has no user id.
			ContainerCadastroLead.Lead.IDUsuario = ContainerCadastroLead.ContainerConverterLead.IDUsuario.Value;
			ContainerCadastroLead.Lead.UsuarioEntidade = ContainerCadastroLead.ContainerConverterLead.UsuarioEntidade;

		}

		public static async Task CarregaContainer(long? IDLead)
		{
			// Replaces any previous container, so edits from an earlier session are discarded.
			ContainerCadastroLead = new ContainerCadastroLead();

			// A missing configuration is replaced by an empty ConfiguradorLead so later code can
			// read its lists.
			ContainerCadastroLead.ConfiguradorLead = await new ConfiguradorLeadBO().GetByIDGrupoEmpresarialAsync() ?? new ConfiguradorLead();

			if (IDLead.HasValue)
			{
				ContainerCadastroLead.Lead = await new LeadBO().GetLeadAsync(IDLead.Value, true);
				// An existing lead gets its stored timeline rebuilt from its IDLead.
				ContainerCadastroLead.LinhaDoTempo = await new LeadLinhaDoTempoBO().GerarItemDcTimeLineLeadAsync(ContainerCadastroLead.Lead.IDLead);
			}
			else
			{
				ContainerCadastroLead.Lead = new CRM.Entidades.entidades.Lead();
				// A new lead starts with today's separator at index 0 and a lead-inserted entry at
				// index 1, the same layout the add methods keep.
				ContainerCadastroLead.LinhaDoTempo.Add(new LeadLinhaDoTempoBO().GerarSeparador(Contexto.Instance.DataHoraAtual));
				ContainerCadastroLead.LinhaDoTempo.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.LeadInserido));
			}

			if (ContainerCadastroLead.ConfiguradorLead != null)
				foreach (var item in ContainerCadastroLead.ConfiguradorLead.ListaInformacoesAdicionais.Where(x => x.Exibir != CRM.Entidades.enums.ConfiguracaoExibicaoSeletor.Ocultar).ToList())
				{
					if (!ContainerCadastroLead.Lead.LeadInformacoesAdicionais.Where(x => x.IDConfiguradorLeadAdicionais == item.IDConfiguradorLeadAdicionais).Any())
						ContainerCadastroLead.Lead.LeadInformacoesAdicionais.Add(new LeadInformacoesAdicionais() { IDLead = ContainerCadastroLead.Lead.IDLead, IDConfiguradorLeadAdicionais = item.IDConfiguradorLeadAdicionais, ConfiguradorLeadAdicionaisEntidade = item });
				}
		}
		public static void AdicionarItemLinhaDoTempo(TipoOporacaoLeadTimeLineEnum TipoOperacao, string ValorAnterior, string ValorAtual, string IDObjeto)
		{

			// Same insert rule as the attachment methods: index 1 when today's separator exists,
			// else index 0 with a new separator added above afterwards.
			var posicaoNovoItem = ContainerCadastroLead.LinhaDoTempo.Any(x => x.Tipo == CRM.Entidades.entidades.ItemDCTimeLine.TipoItemTimeLine.Separador && x.DataHora.Date == CRM.DAO.Contexto.Instance.DataHoraAtual.Date) ? 1 : 0;
			ContainerCadastroLead.LinhaDoTempo.Insert(posicaoNovoItem, new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOperacao, ValorAnterior, ValorAtual, IDObjeto));
			// Example: with [Sep(yesterday), Y], the item goes to 0 and a new separator to 0,
			// giving [Sep(today), Item, Sep(yesterday), Y].
			if (posicaoNovoItem == 0)
				ContainerCadastroLead.LinhaDoTempo.Insert(0, new LeadLinhaDoTempoBO().GerarSeparador(CRM.DAO.Contexto.Instance.DataHoraAtual));

			// Collapses two separators at the top by removing index 0.
			if (ContainerCadastroLead.LinhaDoTempo.Count > 1 && ContainerCadastroLead.LinhaDoTempo[0].Tipo == CRM.Entidades.entidades.ItemDCTimeLine.TipoItemTimeLine.Separador && ContainerCadastroLead.LinhaDoTempo[1].Tipo == CRM.Entidades.entidades.ItemDCTimeLine.TipoItemTimeLine.Separador)
			{
				ContainerCadastroLead.LinhaDoTempo.RemoveAt(0);
			}


		}

		public static async Task<bool> SalvarLead(bool Converter = false)
		{
			// The transaction object is disposed when the method leaves, whether it commits or
			// rolls back.
			using (CRM.DAO.interfaces.ITransactionDB TransactionDB = CRM.DAO.Contexto.Util.TransactionDBNewInstance())
				try
				{
					CRM.Entidades.entidades.Lead LeadNovo = ContainerCadastroLead.Lead;
					CRM.Entidades.entidades.Lead LeadAntigo = null;

					// -1 is the id the code treats as having no stored version; any other id loads
					// the stored lead for GerarLinhaDoTempo to diff against.
					if (LeadNovo.IDLead != -1)
					{
						// This read uses a LeadBO without the transaction and runs before
						// BeginTransaction, so it sees the lead as stored before this save.
						LeadAntigo = await new LeadBO().GetLeadAsync(LeadNovo.IDLead, true);
					}

					TransactionDB.BeginTransaction();

					var LeadBO = new LeadBO(TransactionDB);

					// Save, conversion and timeline writes share TransactionDB, so they are
					// committed or rolled back together.
					await LeadBO.SalvarAsync(LeadNovo, true);

					if (Converter)
					{
						var nomenclaturaParceiro = arquitetura.cm.geral.MobileContext.Instance.getNomenclaturaProdutor(Android.App.Application.Context.GetString(Resource.String.parceiro));
						await LeadBO.ConverterLead(ContainerCadastroLead.Lead.IDLead, ContainerCadastroLead.ContainerConverterLead);

						// TipoConverter 1 gets one label text in the conversion entry; any other
						// value uses the partner name read above.
						if (ContainerCadastroLead.ContainerConverterLead.TipoConverter == 1)
						{
							// The conversion entry goes to index 0, above the separator; placement
							// does not matter here because separators are removed before
							// persisting.
							ContainerCadastroLead.LinhaDoTempo.Insert(0, new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.LeadConvertido, null, TZ.TXT_LEADCONVERTIDOPARA(TZ.TXT_PROSPECT()), null));
						}
						else
						{
							ContainerCadastroLead.LinhaDoTempo.Insert(0, new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.LeadConvertido, null, TZ.TXT_LEADCONVERTIDOPARA(nomenclaturaParceiro), null));
						}

					}

					// Only real items go to the store; day separators are rebuilt when the
					// timeline is loaded.
					var listLinhaDoTempoSemSeparadores = ContainerCadastroLead.LinhaDoTempo.Where(l => l.Tipo != CRM.Entidades.entidades.ItemDCTimeLine.TipoItemTimeLine.Separador).ToList();

					await GerarLinhaDoTempo(TransactionDB, LeadAntigo, listLinhaDoTempoSemSeparadores);

					// Reached only when every step succeeded; the method never returns false, and
					// failures reach the caller as exceptions.
					TransactionDB.Commit();


					return true;
				}
				catch (Exception ex)
				{
					// Undoes every write made through TransactionDB, then rethrows the exception
					// to the caller.
					TransactionDB.Rollback();
					throw ex;
				}
		}

		public static async Task GerarLinhaDoTempo(CRM.DAO.interfaces.ITransactionDB TransactionDB, CRM.Entidades.entidades.Lead LeadAntigo, List<ItemDCTimeLineLead> listLinhaDoTempoSemSeparadores)
		{
			// The local variable shadows the static property with the same instance, so the body
			// reads the current session's container.
			var ContainerCadastroLead = LeadController.ContainerCadastroLead;

			// Compara as informações do Lead Antigo com o Lead Novo, gera as entidades LeadLinhaDoTempo que podem ser salvas com base nas mudanças que foram feitas

			if (LeadAntigo != null)
			{

				// Each changed field adds an entry holding the old and new values. These entries
				// are appended at the end of the newest-first list, so after the Reverse below
				// they are saved before all other items.
				if (ContainerCadastroLead.Lead.Nome != LeadAntigo.Nome)
				{
					listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.NomeAlterado, LeadAntigo.Nome, ContainerCadastroLead.Lead.Nome));
				}

				if (ContainerCadastroLead.Lead.Email != LeadAntigo.Email)
				{
					listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.EmailAlterado, LeadAntigo.Email, ContainerCadastroLead.Lead.Email));
				}

				if (ContainerCadastroLead.Lead.Empresa != LeadAntigo.Empresa)
				{
					listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.EmpresaAlterada, LeadAntigo.Empresa, ContainerCadastroLead.Lead.Empresa));
				}

				if (ContainerCadastroLead.Lead.Celular != LeadAntigo.Celular)
				{
					listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.CelularAlterado, LeadAntigo.Celular, ContainerCadastroLead.Lead.Celular));
				}

				if (ContainerCadastroLead.Lead.Telefone != LeadAntigo.Telefone)
				{
					listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.TelefoneAlterado, LeadAntigo.Telefone, ContainerCadastroLead.Lead.Telefone));
				}

				if (ContainerCadastroLead.Lead.Cep != LeadAntigo.Cep)
				{
					listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.CepAlterado, LeadAntigo.Cep, ContainerCadastroLead.Lead.Cep));
				}

				if (ContainerCadastroLead.Lead.Facebook != LeadAntigo.Facebook)
				{
					listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.FacebookAlterado, LeadAntigo.Facebook, ContainerCadastroLead.Lead.Facebook));
				}

				if (ContainerCadastroLead.Lead.HomePage != LeadAntigo.HomePage)
				{
					listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.HomePageAlterado, LeadAntigo.HomePage, ContainerCadastroLead.Lead.HomePage));
				}

				if (ContainerCadastroLead.Lead.Instagram != LeadAntigo.Instagram)
				{
					listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.InstagramAlterado, LeadAntigo.Instagram, ContainerCadastroLead.Lead.Instagram));
				}

				if (ContainerCadastroLead.Lead.Linkedin != LeadAntigo.Linkedin)
				{
					listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.LinkedinAlterado, LeadAntigo.Linkedin, ContainerCadastroLead.Lead.Linkedin));
				}

				if (ContainerCadastroLead.Lead.Endereco != LeadAntigo.Endereco)
				{
					listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.EnderecoAlterado, LeadAntigo.Endereco, ContainerCadastroLead.Lead.Endereco));
				}

				if (ContainerCadastroLead.Lead.Bairro != LeadAntigo.Bairro)
				{
					listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.BairroAlterado, LeadAntigo.Bairro, ContainerCadastroLead.Lead.Bairro));
				}

				if (ContainerCadastroLead.Lead.IDEtapaLead != LeadAntigo.IDEtapaLead)
				{
					// Reference fields also store the new id as IdObjeto; stage and user read the
					// descriptions without null checks, while sector, origin and city use ?. and
					// allow a missing entity.
					listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.EtapaAlterado, LeadAntigo.EtapaLeadEntidade.Descricao, ContainerCadastroLead.Lead.EtapaLeadEntidade.Descricao, ContainerCadastroLead.Lead.IDEtapaLead.ToString()));
				}

				if (ContainerCadastroLead.Lead.IDSetorLead != LeadAntigo.IDSetorLead)
				{
					listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.SetorAlterado, LeadAntigo.SetorLeadEntidade?.Descricao, ContainerCadastroLead.Lead.SetorLeadEntidade?.Descricao, ContainerCadastroLead.Lead.IDSetorLead.ToString()));
				}

				if (ContainerCadastroLead.Lead.IDOrigemLead != LeadAntigo.IDOrigemLead)
				{
					listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.CanalAlterado, LeadAntigo.TipoOrigemClienteOportunidadeEntidade?.Descricao, ContainerCadastroLead.Lead.TipoOrigemClienteOportunidadeEntidade?.Descricao, ContainerCadastroLead.Lead.IDOrigemLead.ToString()));
				}


				if (ContainerCadastroLead.Lead.IDCidade != LeadAntigo.IDCidade)
				{
					listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.CidadeAlterada, LeadAntigo.CidadeEntidade?.Descricao, ContainerCadastroLead.Lead.CidadeEntidade?.Descricao, ContainerCadastroLead.Lead.IDCidade.ToString()));
				}

				if (ContainerCadastroLead.Lead.IDUsuario != LeadAntigo.IDUsuario)
				{
					listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.ResponsavelAlterado, LeadAntigo.UsuarioEntidade.Nome, ContainerCadastroLead.Lead.UsuarioEntidade.Nome, ContainerCadastroLead.Lead.IDUsuario.ToString()));
				}

				// Every configured field is checked, including hidden ones.
				foreach (var campoDinamico in ContainerCadastroLead.ConfiguradorLead.ListaInformacoesAdicionais)
				{
					LeadInformacoesAdicionais AntigoValorCampoDinamico = LeadAntigo.LeadInformacoesAdicionais.Where(a => a.IDConfiguradorLeadAdicionais == campoDinamico.IDConfiguradorLeadAdicionais).FirstOrDefault();
					// A field missing from the edited lead is compared against a blank
					// LeadInformacoesAdicionais.
					LeadInformacoesAdicionais NovoValorCampoDinamico = ContainerCadastroLead.Lead.LeadInformacoesAdicionais.Where(a => a.IDConfiguradorLeadAdicionais == campoDinamico.IDConfiguradorLeadAdicionais).FirstOrDefault() ?? new LeadInformacoesAdicionais();

					// When the stored lead had no value for this field, old and new become the
					// same object, so their treated values match and no entry is recorded for a
					// field filled in for the first time.
					AntigoValorCampoDinamico = AntigoValorCampoDinamico ?? NovoValorCampoDinamico;

					// TratarValor converts the raw text by field type, so values that differ only
					// in raw text but convert to the same result are not reported as changes.
					AntigoValorCampoDinamico.ValorTratado = new LeadInformacoesAdicionaisBO().TratarValor(AntigoValorCampoDinamico.Valor, campoDinamico.Tipo);
					NovoValorCampoDinamico.ValorTratado = new LeadInformacoesAdicionaisBO().TratarValor(NovoValorCampoDinamico.Valor, campoDinamico.Tipo);

					// Null raw values are set to empty strings; when the field exists on the
					// edited lead, this changes that lead's own entry.
					NovoValorCampoDinamico.Valor = NovoValorCampoDinamico.Valor ?? string.Empty;
					AntigoValorCampoDinamico.Valor = AntigoValorCampoDinamico.Valor ?? string.Empty;

					//comparando valor antigo com novo, visto que o usuário pode ter modificado somente outro campo adicional.
					if (AntigoValorCampoDinamico.ValorTratado.ToString() != NovoValorCampoDinamico.ValorTratado.ToString())
					{
						// Date fields are shown as short dates, with an empty string when the
						// treated value converts to null or empty text; other types use the
						// treated value's ToString.
						string ValorAntigo = campoDinamico.Tipo == CRM.Entidades.enums.TipoInformacaoAdicionalLeadEnum.Data ? Convert.ToString(AntigoValorCampoDinamico.ValorTratado).IsNullOrEmpty() ? "" : ((DateTime)AntigoValorCampoDinamico.ValorTratado).ToShortDateString() : AntigoValorCampoDinamico.ValorTratado.ToString();
						string NovoValor = campoDinamico.Tipo == CRM.Entidades.enums.TipoInformacaoAdicionalLeadEnum.Data ? Convert.ToString(NovoValorCampoDinamico.ValorTratado).IsNullOrEmpty() ? "" : ((DateTime)NovoValorCampoDinamico.ValorTratado).ToShortDateString() : NovoValorCampoDinamico.ValorTratado.ToString();

						// The entry's IdObjeto is the configuration id, identifying which
						// additional field changed.
						listLinhaDoTempoSemSeparadores.Add(new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.CampoAdicionalAlterado, ValorAntigo, NovoValor, campoDinamico.IDConfiguradorLeadAdicionais.ToString()));
					}
				}

			}

			// Created with the same transaction as the lead save, so timeline writes commit or
			// roll back with the lead.
			var LeadLinhaDoTempoBO = new LeadLinhaDoTempoBO(TransactionDB);

			// Espera o retorno do listLinhaDoTempo e gera a linha do tempo do banco, inserindo separadores quando necessário

			listLinhaDoTempoSemSeparadores.Reverse();

			// After Reverse the list runs oldest first, so items are written in the order they
			// happened, with this method's change entries first.
			foreach (var ItemDCTimeLineLead in listLinhaDoTempoSemSeparadores)
			{

				if (ItemDCTimeLineLead.Excluido)
				{
					// Items flagged by RemoverProduto, RemoverNota or other code are deleted by
					// their IdOrigem and are not saved again.
					LeadLinhaDoTempoBO.Excluir(ItemDCTimeLineLead.IdOrigem);
				}
				else if (ItemDCTimeLineLead.TipoOperacao != TipoOporacaoLeadTimeLineEnum.ExclusaoProduto) //essa operacao não gera nada no banco
				{

					// Each remaining item is mapped to a stored record with IdOrigem as its key.
					// TipoOperacao.Value throws when an item has no operation type.
					await LeadLinhaDoTempoBO.SalvarAsync(new LeadLinhaDoTempo()
					{
						IDLeadLinhaDoTempo = ItemDCTimeLineLead.IdOrigem,
						IDLead = ContainerCadastroLead.Lead.IDLead,
						DataHoraCadastro = ItemDCTimeLineLead.DataHora,
						IDObjeto = ItemDCTimeLineLead.IdObjeto,
						TipoOperacao = ItemDCTimeLineLead.TipoOperacao.Value,
						ValorAnterior = ItemDCTimeLineLead.ValorAnterior,
						ValorAtual = ItemDCTimeLineLead.ValorAtual,
						IDUsuarioCadastro = ItemDCTimeLineLead.IDUsuario
					});
				}
			}

		}

		/// <summary>
		/// Resets the edit flags and drops the container; selection ids and KanbanUltimaPosicao
		/// keep their values, and CarregaContainer must run before the lead methods are used again.
		/// </summary>
		public static void CleanUp()
		{
			IsConverter = false;
			IsVisualizar = false;
			AtualizarLinhaDoTempo = false;
			ContainerCadastroLead = null;
		}
	}
}
