/*
 * Android form screen for creating, editing or deleting a corrective action. OnCreate reads the
 * intent extras, attaches click handlers to the picker fields, sets which fields are required from
 * branch parameters, and loads an existing record through Inicializa and PreencheDados. Each
 * picker loads its option list once, through DroidUtils.ExecuteTask, and opens a selector popup.
 * The popup's select callback writes into the acaoCorretiva object or the id fields, and its clear
 * callback resets them. The options menu sends Save to SalvarOuAtualizar, which validates and
 * checks dates, then either queues the action in the static questionnaire list or persists it;
 * Delete confirms and then calls Excluir.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.com.pelnedex.crm.interfacebo;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.contracts.usuario;
using com.pelnedex.crm.contracts.local;
using com.pelnedex.crm.contracts.servicoatendimento;
using com.pelnedex.crm.domain.acaocorretiva;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.servicoagenda;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.arquitetura.repository.acaocorretiva;
using com.pelnedex.crm.contracts.acaocorretiva;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Content;
using System.Data;
using CRM.DAO;
using com.pelnedex.crm.utils;
using CRM_Mobile.Domain;
using com.pelnedex.crm.utils.componentes;
using Contexto = CRM.DAO.Contexto;
using com.pelnedex.crm.arquitetura.repository.agenda;
using com.pelnedex.crm.arquitetura.repository.local;

namespace com.pelnedex.crm.activities.acaocorretiva
{
    [Activity(Label = "AcaoCorretivaActivity")]
    public class AcaoCorretivaActivity : CRMActivity
    {
        /// <summary>
        /// Repository singleton used to load, list, check descriptions, insert or update, and
        /// delete corrective actions.
        /// </summary>
        IAcaoCorretivaRepository acaoCorretivaRep = AcaoCorretivaRepository.Instance;

        /// <summary>
        /// Evaluated on every access, so the partner label and popup title follow the naming
        /// configured in MobileContext.
        /// </summary>
        private string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.Parceiro));

        #region Declaração
        
        /// <summary>
        /// Picker ids are held apart from acaoCorretiva so that AlterouRegistro can compare them
        /// with the loaded values before SalvarOuAtualizar copies them onto the record.
        /// </summary>
        private long? idUsuario;
        private long? idParceiro;
        private long? idParceiroParametro;
        private long? idAcaoCorretivaAnterior;
        /// <summary>
        /// Static, so it is shared by every instance of this screen. Actions saved while the screen
        /// was opened for a questionnaire item are added here instead of being written through the
        /// repository; Inicializa creates the list when it is null.
        /// </summary>
        public static List<AcaoCorretiva> acaoCorretivaQuestionario;
        /// <summary>
        /// Set only from the "idItemQuestionario" extra; when it is not null, SalvarOuAtualizar
        /// takes the questionnaire path instead of the repository insert.
        /// </summary>
        private long? idItemQuestionarioAplicadoParametro;
        /// <summary>
        /// Service chosen in the popup, or rebuilt by PopulaServico from the first AgendaServico of
        /// a loaded record; SalvarOuAtualizar appends it to the record's service list.
        /// </summary>
        private ServicoAtendimento ServicoAtendimento;
        /// <summary>
        /// Set while the partner or local list is loading; a click that arrives meanwhile skips the
        /// load and opens the popup with whatever list is currently held.
        /// </summary>
        private bool selecionando = false;
        private bool isOpen = false;
        /// <summary>
        /// Partner picked in the popup; LocalPadrao reads its idLocalPadrao.
        /// </summary>
        private Parceiro parceiro;
        
        private IParceiroRepository repParceiro = ParceiroRepository.Instance;

        private IServicoAtendimentoRepository repServicoAtendimento = ServicoAtendimentoRepository.Instance;

        private ILocalRepository repLocal = LocalRepository.Instance;

        /// <summary>
        /// An idAcaoCorretiva of 0 marks a new action; PreencheDados replaces this instance with
        /// the stored one when editing.
        /// </summary>
        private AcaoCorretiva acaoCorretiva = new AcaoCorretiva();

        /// <summary>
        /// Option caches: an empty list is reloaded on the next click of its field.
        /// </summary>
        private List<ServicoAtendimento> listSeletorServico = new List<ServicoAtendimento>();

        private List<AcaoCorretiva> listSeletorAcoesCorretivas = new List<AcaoCorretiva>();
        
        private List<Usuario> listSeletorUsuario = new List<Usuario>();

        private List<Parceiro> listSeletorParceiro = new List<Parceiro>();

        /// <summary>
        /// Null until first loaded; set back to null whenever the partner changes or is cleared, so
        /// locals are fetched again for the new partner.
        /// </summary>
        private List<Local> listSelectorLocal;

        #region Views

        /// <summary>
        /// Each view is looked up on every access, so these properties only work after
        /// SetContentView has run in OnCreate.
        /// </summary>
        TableLayout ovTBL_Parent => FindViewById<TableLayout>(Resource.Id.tbllayoutSuperiorCliente);

        EditText ovTXT_Descricao => FindViewById<EditText>(Resource.Id.edittextDescricao);

        EditText ovTXT_Usuario => FindViewById<EditText>(Resource.Id.acao_corretiva_usuario);
        
        TextView ovTV_Parceiro => FindViewById<TextView>(Resource.Id.tvParceiro);

        CustomFormEditText ovTXT_Parceiro => FindViewById<CustomFormEditText>(Resource.Id.acao_corretiva_parceiro);

        CustomFormEditText ovTXT_Local => FindViewById<CustomFormEditText>(Resource.Id.acao_corretiva_local);

        CustomFormEditText ovTXT_Servicos => FindViewById<CustomFormEditText>(Resource.Id.acao_corretiva_servicos);

        EditText ovTXT_ConclusaoPrevista => FindViewById<EditText>(Resource.Id.edittextConclusaoPrevista);

        EditText ovTXT_AcaoCorretivaAnterior => FindViewById<EditText>(Resource.Id.edittextAcaoCorretivaAnterior);

        EditText ovTXT_Status => FindViewById<EditText>(Resource.Id.edittextStatus);

        #endregion

        #endregion

        /// <summary>
        /// Passes the screen title resource to the base activity.
        /// </summary>
        public AcaoCorretivaActivity() : base(Resource.String.AcaoCorretiva) { }

        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When the base reports the activity is closing, nothing is inflated or wired.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.CrudAcaoCorretivaActivity);

            ovTXT_Usuario.Click += ovTXT_Usuario_Click;
            ovTXT_Parceiro.Click += ovTXT_Parceiro_Click;
            ovTXT_Local.Click += ovTXT_Local_Click;
            ovTXT_AcaoCorretivaAnterior.Click += ovTXT_AcaoCorretivaAnterior_Click;
            ovTXT_Status.Click += ovTXT_Status_Click;
            ovTXT_Servicos.Click += ovTXT_Servico_Click;


            // Extras arrive as strings and are converted with Convert.ToInt64; a non-zero
            // idAcaoCorretiva puts the screen in edit mode for Inicializa and the options menu.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idAcaoCorretiva")))
            {
                acaoCorretiva.idAcaoCorretiva = Convert.ToInt64(Intent.GetStringExtra("idAcaoCorretiva"));
            }

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idItemQuestionario")))
            {
                // Stored both in the parameter field, which chooses the save path, and on the
                // record, where it is matched against the static list to avoid adding twice.
                idItemQuestionarioAplicadoParametro = Convert.ToInt64(Intent.GetStringExtra("idItemQuestionario"));
                acaoCorretiva.idItemQuestionarioAplicado = idItemQuestionarioAplicadoParametro;
            }

            // caso venha com parceiro pré-definida na tela
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idParceiro")))
            {
                // A preset partner is looked up among the user's partners and shown by name, and
                // the partner, local and service pickers are disabled.
                idParceiroParametro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));
                acaoCorretiva.idParceiro = idParceiroParametro;

                // pega os parceiros do usuario
                listSeletorParceiro = await DroidUtils.ExecuteTask(() =>
                {
                    return repParceiro.findParceirosDoUsuario();
                });

                Parceiro parceiroSelecionado = listSeletorParceiro.Where(s => s.idParceiro == idParceiroParametro).FirstOrDefault();

                idParceiro = parceiroSelecionado.idParceiro;

                ovTXT_Parceiro.Text = parceiroSelecionado.nome;
                ovTXT_Parceiro.Enabled = false;
                ovTXT_Local.Enabled = false;
                ovTXT_Servicos.Enabled = false;
            }

            // Each parameter is read in its own try with an empty catch, so a failed read keeps
            // that field's current required flag and does not stop the other reads. Only the value
            // "1" makes a field required; for example, AGENDA_PARCEIRO_OBRIGATORIO = "1" makes the
            // partner field mandatory.
            try
            {
                ovTXT_Parceiro.attr_isRequired = "1".Equals(DCParametro.getParameterValue("AGENDA_PARCEIRO_OBRIGATORIO", Contexto.Instance.IDFilial, false));
            }
            catch { }
            try
            {
                ovTXT_Local.attr_isRequired = "1".Equals(DCParametro.getParameterValue("AGENDA_LOCALPARCEIRO_OBRIGATORIO", Contexto.Instance.IDFilial, false));
            }
            catch { }
            try
            {
                ovTXT_Servicos.attr_isRequired = "1".Equals(DCParametro.getParameterValue("AGENDA_SERVICO_OBRIGATORIO", Contexto.Instance.IDFilial, false));
            }
            catch { }

            ovTV_Parceiro.Text = MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.Parceiro));

            // Installs the shared email service on AgendaRepository only when none has been set
            // yet.
            if (AgendaRepository._IServiceGerarEmailBO == null)
                AgendaRepository._IServiceGerarEmailBO = new ServiceGerarEmailBOImpl();

            // Inicializa runs before the form elements are collected from the table layout, so
            // validation is prepared over fields already filled for an existing record.
            Inicializa();

            CRMActivity.FormElements = el.ItensMenu(ovTBL_Parent);

            // FormElements is a static on CRMActivity; fv prepares validation over it here, again
            // when the partner is cleared, and checks it on save.
            fv.PrepareValidation(CRMActivity.FormElements);
        }

        #region CONFIGURAÇÃO TELA

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_opcao, menu);            
            menu.FindItem(Resource.Id.op_salvar).SetVisible(true);
            // Delete is offered only for a stored record, that is, one whose id is not 0.
            menu.FindItem(Resource.Id.op_excluir).SetVisible(acaoCorretiva.idAcaoCorretiva != 0);

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Delete asks for confirmation first and closes the screen only when Excluir reports
        /// success. Save closes when SalvarOuAtualizar returns true, which also happens when
        /// nothing changed.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.op_excluir:
                    abreConfirmacao(Resource.String.MsgConfVisExcluir, Resource.String.MsgConfExcluirAcaoCorretiva, (s1, e1) =>
                    {
                        if (Excluir())
                        {
                            Finish();
                        }
                    }, (s1, e1) =>
                    {
                    });
                    break;
                case Resource.Id.op_salvar:

                    if (SalvarOuAtualizar())
                    {
                        Finish();
                    }

                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            isOpen = false;

            // A child screen started with request code 1 that returns Ok also closes this screen.
            if (requestCode == 1 && resultCode == Result.Ok)
            {
                Finish();
            }
        }

        /// <summary>
        /// The service list is fetched once from the corrective-action service group. Selecting a
        /// service stores it and shows its description; clearing sets ServicoAtendimento to null.
        /// </summary>
        private async void ovTXT_Servico_Click(object sender, EventArgs e)
        {
            // faz o select do serviço, se precisar
            if (listSeletorServico.Count == 0)
            {
                listSeletorServico = await DroidUtils.ExecuteTask(() =>
                {
                    return repServicoAtendimento.findServicosDoGrupoAcaoCorretiva();
                });
            }

            abreSeletorPopup(Resource.String.Servicos, listSeletorServico, sender, (s1, e1) =>
            {
                var item = e1.Parent.GetItemAtPosition(e1.Position);
                ServicoAtendimento = ObjectTypeHelper.Cast<ServicoAtendimento>(item);
                ovTXT_Servicos.Text = ServicoAtendimento.servico_descricao;
            }, () => DBNull.Value, null, (s1, e1) =>
            {
                ServicoAtendimento = null;
            });
        }

        /// <summary>
        /// The list of previous actions leaves out the record being edited. Descriptions are
        /// rewritten as "codigo - descricao" only when the list is loaded, so a later click does
        /// not prefix them again; for example, code 12 with description "Limpeza" shows as "12 -
        /// Limpeza".
        /// </summary>
        private async void ovTXT_AcaoCorretivaAnterior_Click(object sender, EventArgs e)
        {
            if (listSeletorAcoesCorretivas.Count == 0)
            {
                IUsuarioRepository usuarioRep = UsuarioRepository.Instance;
                listSeletorAcoesCorretivas = await DroidUtils.ExecuteTask(() =>
                {
                    return acaoCorretivaRep.findAcoesCorretiva().Where(s => s.idAcaoCorretiva != acaoCorretiva.idAcaoCorretiva).ToList();
                });
                listSeletorAcoesCorretivas.ForEach(item => item.descricao = $"{item.codigo} - {item.descricao}");
            }

            abreSeletorPopup(Resource.String.AcaoCorretiva, listSeletorAcoesCorretivas, sender, (s1, e1) =>
            {
                var item = e1.Parent.GetItemAtPosition(e1.Position);
                AcaoCorretiva ac = ObjectTypeHelper.Cast<global::com.pelnedex.crm.domain.acaocorretiva.AcaoCorretiva>(item);
                idAcaoCorretivaAnterior = ac.idAcaoCorretiva;
                ovTXT_AcaoCorretivaAnterior.Text = ac.descricao;
            }, () => DBNull.Value, null, (s1, e1) =>
            {
                idAcaoCorretivaAnterior = null;
            });
        }

        /// <summary>
        /// Users come from the current user's hierarchy. No clear callback is passed, so a chosen
        /// user can only be replaced by another one.
        /// </summary>
        private async void ovTXT_Usuario_Click(object sender, EventArgs e)
        {
            //faz o select do usuario, se precisar
            if (listSeletorUsuario.Count == 0)
            {
                IUsuarioRepository usuarioRep = UsuarioRepository.Instance;
                List<Usuario> lista = await DroidUtils.ExecuteTask(() =>
                {
                    return usuarioRep.findUsuarioHierarquia();
                });
                listSeletorUsuario = lista;
            }


            abreSeletorPopup(Resource.String.LabelUsuario, listSeletorUsuario, sender, (s1, e1) =>
            {
                var item = e1.Parent.GetItemAtPosition(e1.Position);
                Usuario usuario = ObjectTypeHelper.Cast<Usuario>(item);
                idUsuario = usuario.idUsuario;
                ovTXT_Usuario.Text = usuario.nome;
            }, () => DBNull.Value);
        }

        /// <summary>
        /// When the list already holds partners, for example the ones loaded in OnCreate for a
        /// preset partner, it is reused without a new query.
        /// </summary>
        private async void ovTXT_Parceiro_Click(object sender, EventArgs e)
        {
            if (!selecionando)
            {
                if ((listSeletorParceiro ?? new List<Parceiro>()).Count == 0)
                {
                    selecionando = true;
                    listSeletorParceiro = await DroidUtils.ExecuteTask(() =>
                    {
                        return repParceiro.findParceirosDoUsuarioSuperior();
                    });
                }

                selecionando = false;
            }

            abreSeletorPopup(nomenclaturaParceiro, listSeletorParceiro, sender, (s1, e1) =>
            {
                var item = e1.Parent.GetItemAtPosition(e1.Position);

                this.parceiro = ObjectTypeHelper.Cast<Parceiro>(item);
                idParceiro = this.parceiro.idParceiro;
                acaoCorretiva.idParceiro = this.parceiro.idParceiro;
                acaoCorretiva.nomeParceiro = this.parceiro.descricao;

                // The displayed text is compared with descricao before it is replaced with nome.
                // When they differ, the local and the cached locals are dropped so that
                // LocalPadrao and the local picker start from the new partner.
                if (ovTXT_Parceiro.Text != this.parceiro.descricao)
                {
                    acaoCorretiva.idLocal = null;
                    acaoCorretiva.local = "";
                    ovTXT_Local.Text = "";
                    listSelectorLocal = null;
                }

                ovTXT_Parceiro.Text = this.parceiro.nome;

                LocalPadrao();

            }, () => DBNull.Value, null, (s1, e1) =>
            {
                // Clearing the partner also clears the local, because a local belongs to a
                // partner, and then prepares validation again over the form elements.
                idParceiro = null;
                acaoCorretiva.idParceiro = null;
                acaoCorretiva.nomeParceiro = null;
                acaoCorretiva.idLocal = null;
                acaoCorretiva.local = "";

                ovTXT_Local.Text = "";
                listSelectorLocal = null;

                fv.PrepareValidation(CRMActivity.FormElements);
            });
        }

        /// <summary>
        /// Picks a default local for the chosen partner: the only local when the partner has
        /// exactly one, otherwise the local that matches the partner's idLocalPadrao. When neither
        /// applies, the local is cleared. Example: with three locals and idLocalPadrao 7, the local
        /// with idLocal 7 is used; if 7 is not in the list, the field is emptied.
        /// </summary>
        private void LocalPadrao()
        {
            // Without a partner there is nothing to look up, and the current local is left as it
            // is.
            if (acaoCorretiva.idParceiro == null) return;

            List<Local> lista = repLocal.GetLocalPadraoParceiro(acaoCorretiva.idParceiro.Value);

            Local localPadrao = null;

            if (lista.Count == 1)
            {
                localPadrao = lista[0];
            }
            else if (this.parceiro.idLocalPadrao != null)
            {
                localPadrao = lista.Where(c => c.idLocal == this.parceiro.idLocalPadrao.Value).FirstOrDefault();
            }

            if (localPadrao != null)
            {
                acaoCorretiva.idLocal = localPadrao.idLocal;
                acaoCorretiva.local = localPadrao.descricao;

                ovTXT_Local.Text = localPadrao.descLocal;
            }
            else
            {
                acaoCorretiva.idLocal = null;
                acaoCorretiva.local = "";
                ovTXT_Local.Text = "";
            }
        }

        private void ovTXT_Status_Click(object sender, EventArgs e)
        {
            // Status options come from the StatusAcaoCorretiva string array, with the "Concluida"
            // entry removed before they are shown.
            var adapter = ArrayAdapter.CreateFromResource(this, Resource.Array.StatusAcaoCorretiva, Android.Resource.Layout.SimpleSpinnerItem);

            List<String> pItens = new List<string>();
            for (int i = 0; i < adapter.Count; i++)
            {
                pItens.Add((String)adapter.GetItem(i));
            }

            abreSeletorPopup(Resource.String.LabelStatus, pItens.Where(s => s != GetString(Resource.String.Concluida)).ToList(), sender, (s1, e1) =>
            {
                String selected = (e1.Parent.GetItemAtPosition(e1.Position)).ToString();
                ovTXT_Status.Text = selected;
                // concluida takes the index of the tapped item in the filtered list; positions
                // above 2 leave it unchanged.
                switch (e1.Position)
                {
                    case 0:
                        acaoCorretiva.concluida = (decimal)0;
                        break;
                    case 1:
                        acaoCorretiva.concluida = (decimal)1;
                        break;
                    case 2:
                        acaoCorretiva.concluida = (decimal)2;
                        break;
                }
            }, () => DBNull.Value);
        }

        /// <summary>
        /// An existing id loads the record. For a new action opened from a questionnaire item, only
        /// the static list is made ready.
        /// </summary>
        private void Inicializa()
        {
            if (acaoCorretiva.idAcaoCorretiva != 0)
            {
                PreencheDados();
            }
            else
            {
                if (acaoCorretiva.idItemQuestionarioAplicado != null)
                {
                    acaoCorretivaQuestionario = acaoCorretivaQuestionario == null ? new List<AcaoCorretiva>() : acaoCorretivaQuestionario;
                }
            }
        }

        /// <summary>
        /// Reloads the whole record from the repository and fills the form from it. A missing
        /// partner is stored in idParceiro as 0, and the first linked service is shown as the
        /// service text.
        /// </summary>
        private void PreencheDados()
        {
            acaoCorretiva = acaoCorretivaRep.findAcaoCorretiva(acaoCorretiva.idAcaoCorretiva);
            PopulaServico();
            idUsuario = acaoCorretiva.idUsuario;
            idParceiro = acaoCorretiva.idParceiro ?? 0;
            idAcaoCorretivaAnterior = acaoCorretiva.idAcaoCorretivaAnterior;
            ovTXT_Descricao.Text = acaoCorretiva.descricao;
            ovTXT_Usuario.Text = acaoCorretiva.nomeUsuario;
            ovTXT_Parceiro.Text = acaoCorretiva.nomeParceiro;
            ovTXT_ConclusaoPrevista.Text = acaoCorretiva.dataPrevistaConclusao != null ? acaoCorretiva.dataPrevistaConclusao.Value.ToShortDateString() : null;
            ovTXT_AcaoCorretivaAnterior.Text = acaoCorretiva.nomeAcaoCorretivaAnterior != null ? $"{acaoCorretiva.acaocorretivaanteriorcodigo} - {acaoCorretiva.nomeAcaoCorretivaAnterior}" : null;
            ovTXT_Status.Text = acaoCorretiva.status;
            ovTXT_Local.Text = acaoCorretiva.local;
            ovTXT_Servicos.Text = acaoCorretiva.ListaAgendaServico.FirstOrDefault()?.Descricao;

            // A stored partner locks the partner picker. Local and service are locked for any
            // loaded id other than 0 and -1.
            if (acaoCorretiva.idParceiro != null)
            {
                ovTXT_Parceiro.Enabled = false;
            }

            if (acaoCorretiva.idAcaoCorretiva != 0 && acaoCorretiva.idAcaoCorretiva != -1)
            {
                ovTXT_Local.Enabled = false;
                ovTXT_Servicos.Enabled = false;
            }
        }

        /// <summary>
        /// Returns true for a new or null record. Otherwise it compares the trimmed texts and the
        /// picker ids with the loaded values and stops at the first difference. The date is
        /// compared as ToShortDateString text, so only the day counts.
        /// </summary>
        private bool AlterouRegistro()
        {
            bool valido = false;

            if (acaoCorretiva == null || acaoCorretiva.idAcaoCorretiva == 0)
            {
                valido = true;
                return valido;
            }

            if (!ovTXT_Descricao.Text.Trim().Equals(acaoCorretiva.descricao ?? string.Empty))
            {
                valido = true;
                return valido;
            }
            if (!idUsuario.Equals(acaoCorretiva.idUsuario))
            {
                valido = true;
                return valido;
            }
            if (!idParceiro.Equals(acaoCorretiva.idParceiro))
            {
                valido = true;
                return valido;
            }
            if (!idAcaoCorretivaAnterior.Equals(acaoCorretiva.idAcaoCorretivaAnterior))
            {
                valido = true;
                return valido;
            }
            if (!ovTXT_ConclusaoPrevista.Text.Trim().Equals(acaoCorretiva.dataPrevistaConclusao != null ? acaoCorretiva.dataPrevistaConclusao.Value.ToShortDateString() : string.Empty))
            {
                valido = true;
                return valido;
            }
            if (!ovTXT_Status.Text.Trim().Equals(acaoCorretiva.status ?? string.Empty))
            {
                valido = true;
                return valido;
            }

            return valido;
        }

        /// <summary>
        /// Failed validation returns false and keeps the screen open. An unchanged record returns
        /// true without saving, which closes the screen.
        /// </summary>
        private bool SalvarOuAtualizar()
        {
            if (!fv.Validate(CRMActivity.FormElements))
                return false;

            if (AlterouRegistro())
            {
                if (acaoCorretiva.idAcaoCorretiva == 0)
                {
                    // For a new action, a planned date before today is rejected. An empty or
                    // unparsable date gives null, the comparison is false, and the save goes on.
                    var dtConclusao = ovTXT_ConclusaoPrevista.Text.ParseDateTime()?.Date;
                    if (dtConclusao < DateTime.Today.Date)
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.MsgDtConclusaoMenorQueDtCad, DCMessagePosition.Bottom);
                        return false;
                    }
                }

                if (acaoCorretiva.idAcaoCorretiva != 0)
                {
                    // For a stored action, the planned date may not fall before the registration
                    // date, which is shown in the message.
                    var dtConclusao = ovTXT_ConclusaoPrevista.Text.ParseDateTime()?.Date;
                    if (dtConclusao < acaoCorretiva.dataCadastro?.Date)
                    {
                        DCUtils.MostraMensagem(string.Empty, String.Format(GetString(Resource.String.MsgDtConclusaoEntDtCad), acaoCorretiva.dataCadastro?.Date.ToShortDateString()), DCMessagePosition.Bottom);
                        return false;
                    }
                }

                // Picker and text values are copied onto the record only after both date checks
                // pass.
                acaoCorretiva.descricao = ovTXT_Descricao.Text.Trim();
                acaoCorretiva.idUsuario = idUsuario;
                acaoCorretiva.idParceiro = idParceiro;
                acaoCorretiva.nomeUsuario = ovTXT_Usuario.Text.Trim();
                acaoCorretiva.dataPrevistaConclusao = ovTXT_ConclusaoPrevista.Text.ParseDateTime();
                acaoCorretiva.idAcaoCorretivaAnterior = idAcaoCorretivaAnterior;

                if (acaoCorretiva.ListaAgendaServico == null)
                {
                    // The list is created if missing, so the duplicate check and the append below
                    // always have a list to work on.
                    acaoCorretiva.ListaAgendaServico = new List<AgendaServico>();
                }

                // The chosen service is appended to the services the action already has, unless it
                // is already among them. IDAgenda is -1 when the action has no agenda id or it is 0.
                if (ServicoAtendimento != null && !acaoCorretiva.ListaAgendaServico.Any(s => s.IDServico == ServicoAtendimento.idServico))
                {
                    acaoCorretiva.ListaAgendaServico.Add(new AgendaServico()
                    {
                        IDAgendaServico = -1,
                        IDAgenda = (acaoCorretiva.idAgenda ?? 0) == 0 ? -1 : acaoCorretiva.idAgenda.Value,
                        IDServico = ServicoAtendimento.idServico,
                        Descricao = ServicoAtendimento.servico_descricao
                    });
                }

                try
                {
                    // On the questionnaire path, at most one action per questionnaire item is
                    // queued, and only when its description does not already exist in the
                    // repository. When the item already has an entry, nothing is added and the
                    // method falls through to return true.
                    if (idItemQuestionarioAplicadoParametro != null)
                    {
                        if (acaoCorretivaQuestionario.Where(s => s.idItemQuestionarioAplicado == acaoCorretiva.idItemQuestionarioAplicado).Count() == 0)
                        {
                            if (acaoCorretivaRep.ExisteDescricao(acaoCorretiva.descricao) == false)
                            {
                                acaoCorretivaQuestionario.Add(acaoCorretiva);
                                DCUtils.MostraMensagem(string.Empty, Resource.String.MsgSucessoCadAcaoC, DCMessagePosition.Bottom);
                            }
                            else
                            {
                                DCUtils.MostraMensagem(string.Empty, Resource.String.MsgNaoCadAcaoC, DCMessagePosition.Bottom);

                                return false;
                            }
                        }
                    }
                    else
                    {
                        // A false result from the repository shows no message and keeps the
                        // screen open.
                        if (acaoCorretivaRep.InsertOrUpdateAcaoCorretiva(acaoCorretiva))
                        {
                            DCUtils.MostraMensagem(string.Empty, Resource.String.MsgDadosWifiSucesso, DCMessagePosition.Bottom);
                            return true;
                        }
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the repository reports the delete; a false result or an exception
        /// returns false, and the screen stays open.
        /// </summary>
        private bool Excluir()
        {
            try
            {
                if (acaoCorretivaRep.deleteAcaoCorretiva(acaoCorretiva.idAcaoCorretiva))
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.MsgExcluido, DCMessagePosition.Bottom);
                    return true;
                }
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }

            return false;
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // The Canceled result is set after the base back handling has run.
            SetResult(Result.Canceled);
        }

        /// <summary>
        /// Only the first linked AgendaServico is turned back into the selected service; with no
        /// linked services the selection is null.
        /// </summary>
        private void PopulaServico()
        {
            var agendaServico = acaoCorretiva.ListaAgendaServico.FirstOrDefault();
            if (agendaServico != null)
            {
                ServicoAtendimento = new ServicoAtendimento() { idServico = agendaServico.IDServico, servico_descricao = agendaServico.Descricao, acao_corretiva = agendaServico.Acao_Corretiva };
            }
            else
            {
                ServicoAtendimento = null;
            }
        }

        /// <summary>
        /// A local can only be picked after a partner, because locals are fetched by partner id;
        /// the list is cached until the partner changes.
        /// </summary>
        private async void ovTXT_Local_Click(object sender, EventArgs e)
        {
            // faz o select do local, se precisar
            if (acaoCorretiva.idParceiro == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.MsgSelecionarPrimeiroParceiro, nomenclaturaParceiro), DCMessagePosition.Bottom);
                return;
            }

            if (!selecionando)
            {
                if ((listSelectorLocal ?? new List<Local>()).Count == 0)
                {
                    selecionando = true;
                    listSelectorLocal = await DroidUtils.ExecuteTask(() =>
                    {
                        return repLocal.findLocaisPorParceiro(acaoCorretiva.idParceiro.Value, true);
                    });
                }

                selecionando = false;
            }

            abreSeletorPopup(Resource.String.Locais, listSelectorLocal, sender, (s1, e1) =>
            {
                var item = e1.Parent.GetItemAtPosition(e1.Position);
                var local = ObjectTypeHelper.Cast<Local>(item);

                // The record keeps descricao, while the field shows descLocal, the same split
                // LocalPadrao uses.
                acaoCorretiva.idLocal = local.idLocal;
                acaoCorretiva.local = local.descricao;

                ovTXT_Local.Text = local.descLocal;

            }, () => DBNull.Value
            , null,
            (s1, e1) =>
            {
                // Clearing empties both the record's local and the field, but keeps the cached
                // list for the same partner.
                acaoCorretiva.idLocal = null;
                acaoCorretiva.local = string.Empty;
                ovTXT_Local.Text = string.Empty;
            });
        }

        #endregion
    }
}
