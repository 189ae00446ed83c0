/*
 * Android screen that creates a new request record or shows and edits a stored one, keeping the
 * record in the static RegraSolicitacao.solicitacao so the child screens it opens work on the same
 * object. OnCreate picks new or existing from the intent, fills the screen, then wires click
 * handlers that open selector popups. Each selection is held in a field of this class and clears
 * the selections that depend on it. Every menu action first runs Salvar, which validates, copies
 * those fields into the shared record and persists it, and only then opens the chosen child
 * screen. When a child screen returns, OnActivityResult rebuilds validation, field states and menu
 * visibility, and editing is locked when RegraSolicitacao.DeveBloquearEdicao says so or the record
 * is marked Seguidor.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using APP.Mobile.Android.Project;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.solicitacao;
using com.pelnedex.crm.arquitetura.repository.areadenegocio;
using com.pelnedex.crm.arquitetura.repository.contato;
using com.pelnedex.crm.arquitetura.repository.itemquestionariosolicitacao;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.servicoareadenegocio;
using com.pelnedex.crm.arquitetura.repository.solicitacao;
using com.pelnedex.crm.arquitetura.repository.solicitacaoanalise;
using com.pelnedex.crm.arquitetura.repository.solicitacaonota;
using com.pelnedex.crm.arquitetura.repository.solicitacaoorigem;
using com.pelnedex.crm.arquitetura.repository.solicitacaoproduto;
using com.pelnedex.crm.arquitetura.repository.solicitacaostatus;
using com.pelnedex.crm.arquitetura.repository.tipocriticidade;
using com.pelnedex.crm.arquitetura.repository.tiposolicitacao;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.areadenegocio;
using com.pelnedex.crm.domain.contato;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.servicoapelvelin;
using com.pelnedex.crm.domain.solicitacao;
using com.pelnedex.crm.domain.solicitacaoorigem;
using com.pelnedex.crm.domain.solicitacaostatus;
using com.pelnedex.crm.domain.tipocriticidade;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using CRM.DAO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.utils.componentes;
using A = APP.Mobile.Android.Project.Resource.Attribute;
using R = APP.Mobile.Android.Project.Resource;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.sincronizacao.solicitacao
{
    /// <summary>
    /// The listed configuration changes are handled by the activity itself, so rotating or toggling
    /// the keyboard does not rerun OnCreate; the selections held in fields and the shared record
    /// stay as they are.
    /// </summary>
    [Activity(Label = "SolicitacaoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class SolicitacaoActivity : CRMActivity
    {
        #region Atributos
        /// <summary>
        /// Each view property calls FindViewById on every access, so none of them may be read
        /// before SetContentView in OnCreate.
        /// </summary>
        private TableLayout LayoutParent => FindViewById<TableLayout>(R.Id.GridItens_menu);
        private TextView ovTV_Parceiro => FindViewById<TextView>(R.Id.ovTV_Parceiro);
        private EditText ovTXT_Codigo => FindViewById<EditText>(R.Id.ovTXT_Codigo);
        private EditText ovTXT_DataHora => FindViewById<EditText>(R.Id.ovTXT_DataHora);
        private EditText ovTXT_Origem => FindViewById<EditText>(R.Id.ovTXT_Origem);
        private EditText ovTXT_DataConclusaoPrevista => FindViewById<EditText>(R.Id.ovTXT_DataConclusaoPrevista);
        private EditText ovTXT_Usuario => FindViewById<EditText>(R.Id.ovTXT_Usuario);
        private EditText ovTXT_Criticidade => FindViewById<EditText>(R.Id.ovTXT_Criticidade);
        /// <summary>
        /// Partner and contact use CustomFormEditText because ControlaCamposTipoSolicitacao
        /// switches their attr_isRequired flag according to the request type.
        /// </summary>
        private CustomFormEditText ovTXT_Parceiro => FindViewById<CustomFormEditText>(R.Id.ovTXT_Parceiro);
        private EditText ovTXT_Local => FindViewById<EditText>(R.Id.ovTXT_Local);
        private CustomFormEditText ovTXT_Contato => FindViewById<CustomFormEditText>(R.Id.ovTXT_Contato);
        /// <summary>
        /// Free-text contact field shown in place of the contact selector while
        /// RegraSolicitacao.solicitacao.EditarContato is true; OvBTN_ContatoEditClick and
        /// PreencheTela switch which of the two is visible.
        /// </summary>
        private CustomFormEditText ovTXT_ContatoEdit => FindViewById<CustomFormEditText>(R.Id.ovTXT_Contato_Edit);
        private ImageButton ovBTN_EditarContato => FindViewById<ImageButton>(R.Id.ovBTN_EditarContato);
        private EditText ovTXT_TelefoneCelular => FindViewById<EditText>(R.Id.ovTXT_TelefoneCelular);
        private EditText ovTXT_Email => FindViewById<EditText>(R.Id.ovTXT_Email);
        private EditText ovTXT_AreaDeNegocio => FindViewById<EditText>(R.Id.ovTXT_AreaDeNegocio);
        private EditText ovTXT_TipoDeSolicitacao => FindViewById<EditText>(R.Id.ovTXT_TipoDeSolicitacao);
        private EditText ovTXT_PessoaReferida => FindViewById<EditText>(R.Id.ovTXT_PessoaReferida);
        private EditText ovTXT_PecaMaquina => FindViewById<EditText>(R.Id.ovTXT_PecaMaquina);
        private EditText ovTXT_TipoDeServico => FindViewById<EditText>(R.Id.ovTXT_TipoDeServico);
        private EditText ovTXT_Descricao => FindViewById<EditText>(R.Id.ovTXT_Descricao);

        /// <summary>
        /// Current selections, null until picked in a popup or rebuilt by InicializaSeletores.
        /// AssociaValoresCampos reads areaDeNegocio and tipoSolicitacao without null checks, and
        /// servicoAreaDeNegocio when the type requires a service, so these must be set before a
        /// save.
        /// </summary>
        private SolicitacaoOrigem solicitacaoOrigem;
        private TipoCriticidade tipoCriticidade;
        private Parceiro parceiro;
        private Local local;
        private AreaDeNegocio areaDeNegocio;
        private TipoSolicitacao tipoSolicitacao;
        private ServicoAreaDeNegocio servicoAreaDeNegocio;
        private Contato contato;

        /// <summary>
        /// Lists most recently loaded for each popup; each click handler replaces its list before
        /// opening the popup.
        /// </summary>
        private List<SolicitacaoOrigem> listSeletorSolicitacaoOrigem;
        private List<TipoCriticidade> listSeletorTipoCriticidade;
        private List<Parceiro> listSeletorParceiro;
        private List<Local> listSeletorLocal;
        private List<Contato> listSeletorContato;
        private List<AreaDeNegocio> listSeletorAreaDeNegocio;
        private List<TipoSolicitacao> listSeletorTipoSolicitacao;
        private List<ServicoAreaDeNegocio> listSeletorServicoAreaDeNegocio;

        /// <summary>
        /// Label used for the partner in the screen caption, popup title and "must fill in"
        /// messages; it is recomputed on every read from MobileContext, with the Produtor string
        /// resource passed as the fallback text.
        /// </summary>
        string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(R.String.Produtor));
        #endregion

        #region Construtores
        public SolicitacaoActivity() : base(R.String.Solicitacao, string.Empty, false, false)
        {
        }

        #endregion

        #region Métodos

        /// <summary>
        /// The order matters: the layout must be set before any view property is read, the shared
        /// record must exist before PreencheTela reads it, and click handlers are attached only
        /// after a load that did not come back null, so a missing record leaves the fields inert.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(R.Layout.activity_solicitacao);

            // The ID arrives as a string extra and Convert.ToInt64 throws on non-numeric text.
            // Only the ID is set here; PreencheTela loads the rest of the record from the
            // repository.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDSolicitacao")))
            {
                RegraSolicitacao.solicitacao = new domain.solicitacao.Solicitacao
                {
                    IDSolicitacao = Convert.ToInt64(Intent.GetStringExtra("IDSolicitacao"))
                };
            }
            else
            {
                // A record with Novo set makes PreencheTela assign a new ID and code instead of
                // loading. NovaSolicitacao makes Salvar send the creation email and notification,
                // and Salvar clears it after the first successful save.
                RegraSolicitacao.solicitacao = new domain.solicitacao.Solicitacao
                {
                    Novo = true
                };

                RegraSolicitacao.NovaSolicitacao = true;
            }

            // FormElements collects the inputs of the layout for validation; PrepareValidation
            // must run on the same list that Validate later checks.
            FormElements = el.ItensMenu(LayoutParent, false, true, false);
            fv.PrepareValidation(FormElements, false, true, null);

            // PreencheTela may replace the shared record with the repository result, which is null
            // when the stored record is not found.
            await PreencheTela();

            // A null record means the load failed; PreencheTela has already shown the message and
            // locked the fields, so nothing more is wired.
            if (RegraSolicitacao.solicitacao == null)
                return;

            await ControlaCampos();

            ovTXT_Origem.Click += OvTXT_Origem_Click;
            ovTXT_Criticidade.Click += OvTXT_Criticidade_Click;
            ovTXT_Parceiro.Click += OvTXT_Parceiro_Click;
            ovTXT_Local.Click += OvTXT_Local_Click;
            ovTXT_Contato.Click += OvTXT_Contato_Click;
            ovTXT_AreaDeNegocio.Click += OvTXT_AreaDeNegocio_Click;
            ovTXT_TipoDeSolicitacao.Click += OvTXT_TipoDeSolicitacao_Click;
            ovTXT_TipoDeServico.Click += OvTXT_TipoDeServico_Click;
            ovBTN_EditarContato.Click += OvBTN_ContatoEditClick;
            // VerificaSeBloqueiaEdicao reads and changes menuOption items, so it is handed to
            // executeAfterLoadMenu instead of being called during OnCreate.
            executeAfterLoadMenu = () =>
            {
                VerificaSeBloqueiaEdicao();
            };
        }

        /// <summary>
        /// Loads every origin through DroidUtils.EditTextTask, stores the list and opens the popup;
        /// picking an item stores the domain object and shows its description, and the clear action
        /// drops the selection.
        /// </summary>
        private async void OvTXT_Origem_Click(object sender, EventArgs e)
        {
            var fullList = await DroidUtils.EditTextTask(async () =>
            {
                return await SolicitacaoOrigemRepository.Instance.GetSolicitacaoOrigensAsync();
            }, sender);
            listSeletorSolicitacaoOrigem = fullList;
            abreSeletorPopup(R.String.lblSelecionarSolicitacaoOrigem, listSeletorSolicitacaoOrigem, (View)sender, (s1, e1) =>
            {
                // GetItemAtPosition returns the adapter's item object; Cast converts it back to
                // the domain type held in the field.
                var obj = e1.Parent.GetItemAtPosition(e1.Position);
                solicitacaoOrigem = obj.Cast<SolicitacaoOrigem>();
                ((TextView)sender).Text = solicitacaoOrigem.Descricao;
            }, () =>
            {
                return DBNull.Value;
            }, null, (s1, e1) =>
            {
                solicitacaoOrigem = null;
            }, null);
        }

        /// <summary>
        /// Same pattern for criticality. ControlaNivelPriorizacao may later disable this field and
        /// overwrite its text when a priority level exists for the record.
        /// </summary>
        private async void OvTXT_Criticidade_Click(object sender, EventArgs e)
        {
            var fullList = await DroidUtils.EditTextTask(async () =>
            {
                return await TipoCriticidadeRepository.Instance.GetTipoCriticidadesAsync();
            }, sender);
            listSeletorTipoCriticidade = fullList;
           
            abreSeletorPopup(R.String.lblSelecionarTipoCriticidade, listSeletorTipoCriticidade, (View)sender, (s1, e1) =>
            {
                var obj = e1.Parent.GetItemAtPosition(e1.Position);
                tipoCriticidade = obj.Cast<TipoCriticidade>();
                ((TextView)sender).Text = tipoCriticidade.Descricao;
               
            }, () =>
            {
                return DBNull.Value;
            }, null, (s1, e1) =>
            {
                tipoCriticidade = null;
            }, null);
        }

        /// <summary>
        /// The first query asks for partners with an empty name filter and a limit of 200. The
        /// popup calls the search lambda with the typed name, using the same limit. Picking or
        /// clearing a partner drops local and contact because both lists are loaded per partner.
        /// </summary>
        private async void OvTXT_Parceiro_Click(object sender, EventArgs e)
        {
            var fullList = await DroidUtils.EditTextTask(() => 
            {
                return ParceiroRepository.Instance.FindParceirosDoUsuarioSuperiorAsync(nome: "", limit: 200);
            }, sender);
            listSeletorParceiro = fullList;

            await abreSeletorPopupLimitadoAsync(nomenclaturaParceiro, listSeletorParceiro, (View)sender, (obj1, e1) =>
            {
                var obj = e1.Parent.GetItemAtPosition(e1.Position);
                parceiro = obj.Cast<Parceiro>();
                ((TextView)sender).Text = parceiro.nome;
                // With null, the local helper clears the local text and the contact helper clears
                // contact name, phone and email before the fields themselves are reset.
                PreencheDadosDoContatoDoLocal(null);
                PreencheDadosDoContatoParceiro(null);
                local = null;
                contato = null;
            }, async (nome) =>
            {
                return await ParceiroRepository.Instance.FindParceirosDoUsuarioSuperiorAsync(nome: nome, limit: 200);
            }, null, (s1, e1) => 
            {
                PreencheDadosDoContatoDoLocal(null);
                PreencheDadosDoContatoParceiro(null);
                local = null;
                contato = null;
                parceiro = null;
            });           
        }

        /// <summary>
        /// Local and contact both need a partner, since their lists are queried by
        /// parceiro.idParceiro; without one only a message is shown.
        /// </summary>
        private void OvTXT_Local_Click(object sender, EventArgs e)
        {
            if (parceiro == null)
            {
                DCUtils.MostraMensagem(GetString(R.String._MensagemNecessarioPreencher, nomenclaturaParceiro));
                return;
            }

            // The last argument is null to get the whole list for the partner; InicializaSeletores
            // passes a stored local ID in that position and takes the first result.
            listSeletorLocal = LocalRepository.Instance.findLocaisPorParceiroAtendimento(parceiro.idParceiro, true, false, false, null);
            abreSeletorPopup(R.String.lblSelecionarLocal, listSeletorLocal, (View)sender, (s1, e1) =>
            {
                var obj = e1.Parent.GetItemAtPosition(e1.Position);
                local = obj.Cast<Local>();
                ((TextView)sender).Text = local.ToString();
                // Picking a local copies the local's contact name into the contact field text
                // without changing the contato selection.
                PreencheDadosDoContatoDoLocal(local);
            }, () =>
            {
                return DBNull.Value;
            }, null, (s1, e1) =>
            {
                PreencheDadosDoContatoDoLocal(null);
                local = null;
            }, null);
        }

        private void OvTXT_Contato_Click(object sender, EventArgs e)
        {
            if (this.parceiro == null)
            {
                DCUtils.MostraMensagem(GetString(R.String._MensagemNecessarioPreencher, nomenclaturaParceiro));
                return;
            }

            // Picking a contact fills its name, phones and email through
            // PreencheDadosDoContatoParceiro; clearing empties those three fields.
            listSeletorContato = ContatoRepository.Instance.findContatoParceiro(parceiro.idParceiro, true);
            abreSeletorPopup(R.String.lblSelecionarContato, listSeletorContato, (View)sender, (s1, e1) =>
            {
                var obj = e1.Parent.GetItemAtPosition(e1.Position);
                contato = obj.Cast<Contato>();
                ((TextView)sender).Text = contato.ToString();
                PreencheDadosDoContatoParceiro(contato);
            }, () =>
            {
                return DBNull.Value;
            }, null, (s1, e1) =>
            {
                PreencheDadosDoContatoParceiro(null);
                contato = null;
            });
        }

        /// <summary>
        /// Areas are loaded for the current user ID. Picking an area empties request type and
        /// service, both in the fields and on screen, because both lists are queried by area ID.
        /// </summary>
        private async void OvTXT_AreaDeNegocio_Click(object sender, EventArgs e)
        {
            var fullList = await DroidUtils.EditTextTask(async () =>
            {
                return await AreaDeNegocioRepository.Instance.GetAreaNegocioAsync(Contexto.Instance.IDUsuario);
            }, sender);
            listSeletorAreaDeNegocio = fullList;
            abreSeletorPopup(R.String.lblAreaDeNegocio, listSeletorAreaDeNegocio, (View)sender, (s1, e1) =>
            {
                var obj = e1.Parent.GetItemAtPosition(e1.Position);
                areaDeNegocio = obj.Cast<AreaDeNegocio>();
                ((TextView)sender).Text = areaDeNegocio.Descricao;
                ovTXT_TipoDeSolicitacao.Text = String.Empty;
                tipoSolicitacao = null;
                ovTXT_TipoDeServico.Text = String.Empty;
                servicoAreaDeNegocio = null;
            }, () =>
            {
                return DBNull.Value;
            });
        }

        /// <summary>
        /// The type list depends on the chosen area, so nothing opens until an area is set. After a
        /// pick, ControlaCamposTipoSolicitacao shows or hides the optional rows and sets the
        /// required flags.
        /// </summary>
        private async void OvTXT_TipoDeSolicitacao_Click(object sender, EventArgs e)
        {
            if (areaDeNegocio == null)
            {
                DCUtils.MostraMensagem(GetString(R.String._MensagemNecessarioInformar, GetString(R.String.lblAreaDeNegocio)));
                return;
            }
            listSeletorTipoSolicitacao = await DroidUtils.EditTextTask(async () =>
            {
                return await TipoSolicitacaoRepository.Instance.GetTipoSolicitacoesPorAreaNegocioAsync(areaDeNegocio.IDAreaDeNegocio);
            }, sender);
            abreSeletorPopup(R.String.lblSelecionarTipoSolicitacao, listSeletorTipoSolicitacao, (View)sender, (s1, e1) =>
            {
                var obj = e1.Parent.GetItemAtPosition(e1.Position);
                tipoSolicitacao = obj.Cast<TipoSolicitacao>();
                ((TextView)sender).Text = tipoSolicitacao.Descricao;
                ControlaCamposTipoSolicitacao(tipoSolicitacao);
            }, () =>
            {
                return DBNull.Value;
            });
        }

        /// <summary>
        /// The service list is also queried by area ID, so an area must be chosen first.
        /// </summary>
        private async void OvTXT_TipoDeServico_Click(object sender, EventArgs e)
        {
            if (areaDeNegocio == null)
            {
                DCUtils.MostraMensagem(GetString(R.String._MensagemNecessarioInformar, GetString(R.String.lblAreaDeNegocio)));
                return;
            }
            listSeletorServicoAreaDeNegocio = await DroidUtils.EditTextTask(async () =>
            {
                return await ServicoAreaDeNegocioRepository.Instance.GetServicosAreaDeNegocioAsync(areaDeNegocio.IDAreaDeNegocio);
            }, sender);
            abreSeletorPopup(R.String.lblSelecionarTipoServico, listSeletorServicoAreaDeNegocio, (View)sender, (s1, e1) =>
             {
                 var obj = e1.Parent.GetItemAtPosition(e1.Position);
                 servicoAreaDeNegocio = obj.Cast<ServicoAreaDeNegocio>();
                 ((TextView)sender).Text = servicoAreaDeNegocio.Descricao;
             }, () =>
            {
                return DBNull.Value;
            });
        }

        /// <summary>
        /// Toggling is allowed when a partner is picked on screen or the stored record already has
        /// one. Turning the mode on copies the picked contact's name into the free-text field;
        /// turning it off empties it, so AssociaValoresCampos then stores no free-text contact.
        /// </summary>
        private void OvBTN_ContatoEditClick(object sender, EventArgs e)
        {
            if (this.parceiro != null || RegraSolicitacao.solicitacao.IDParceiro != null)
            {
                RegraSolicitacao.solicitacao.EditarContato = !RegraSolicitacao.solicitacao.EditarContato;

                if (RegraSolicitacao.solicitacao.EditarContato)
                {
                    if (this.contato != null)
                        ovTXT_ContatoEdit.Text = this.contato.nome;
                    this.ovTXT_Contato.Visibility = ViewStates.Gone;
                    this.ovTXT_ContatoEdit.Visibility = ViewStates.Visible;
                }
                else
                {
                    this.ovTXT_Contato.Visibility = ViewStates.Visible;
                    this.ovTXT_ContatoEdit.Visibility = ViewStates.Gone;
                    ovTXT_ContatoEdit.Text = "";
                }
            }
            else
                DCUtils.MostraMensagem(GetString(R.String._MensagemNecessarioPreencher, nomenclaturaParceiro));
        }

        /// <summary>
        /// Returning false while the activity is closing shows no menu. Attachments, history,
        /// analysis and close are gated by DCItemMenuPocket permissions.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(R.Menu.menu_options_solicitacao, menu);
            menu.FindItem(Resource.Id.ovM_Salvar).SetVisible(true);
            menu.FindItem(Resource.Id.ovM_Anexos).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao._539));
            menu.FindItem(Resource.Id.ovM_Historico).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao._540));
            menu.FindItem(Resource.Id.ovM_Analise).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao._564));
            menu.FindItem(Resource.Id.ovM_Encerrar).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao._542));
            // This second call decides the close item: it is visible only for a record that is not
            // new and when the permission is granted; cancel is likewise shown only for records
            // that are not new.
            menu.FindItem(Resource.Id.ovM_Encerrar).SetVisible(!RegraSolicitacao.solicitacao.Novo && DCItemMenuPocket.getItensMenuPermissao(DCPermissao._542));
            menu.FindItem(Resource.Id.ovM_Cancelar).SetVisible(!RegraSolicitacao.solicitacao.Novo);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Every item saves first and opens its child screen only when the callback reports
        /// success. Salvar is async void, so this method returns and calls the base handler before
        /// the save finishes. Request code 1 is cancel justification, 2 feedback and 3 history;
        /// OnActivityResult treats these apart, the rest use 0.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent intent = null;
            switch (item.ItemId)
            {
                case Resource.Id.ovM_Salvar:
                    Salvar(callback: (salvou) =>
                    {
                        if (salvou)
                        {
                            Finish();
                        }
                    });
                    break;
                // The priority item is not set up in OnCreateOptionsMenu;
                // ControlaCamposTipoSolicitacao makes it visible once a request type is known.
                case Resource.Id.ovM_Prioridade:
                    Salvar(callback: (salvou) =>
                    {
                        if (!salvou)
                            return;

                        intent = new Intent(this, typeof(SolicitacaoPriorizacaoActivity));
                        StartActivityForResult(intent, 0);
                    });
                    break;
                case Resource.Id.ovM_FeedbackCliente:
                    Salvar(callback: (salvou) =>
                    {
                        if (!salvou)
                            return;

                        intent = new Intent(this, typeof(SolicitacaoFeedbackClienteActivity));
                        StartActivityForResult(intent, 2);
                    });
                    break;
                case Resource.Id.ovM_Historico:
                    Salvar(callback: (salvou) =>
                    {
                        if (!salvou)
                            return;

                        intent = new Intent(this, typeof(ConsultaSolicitacaoHistoricoActivity));
                        StartActivityForResult(intent, 3);
                    });
                    break;
                case Resource.Id.ovM_Anexos:
                    Salvar(callback: (salvou) =>
                    {
                        if (!salvou)
                            return;

                        intent = new Intent(this, typeof(ConsultaSolicitacaoAnexoActivity));
                        StartActivityForResult(intent, 0);
                    });
                    break;
                case Resource.Id.ovM_Produto:
                    // With deveSalvar false, fields are validated and copied into the shared
                    // record but nothing is persisted before the product screen opens.
                    Salvar(deveSalvar: false, callback: (salvou) =>
                    {
                        if (!salvou)
                            return;

                        intent = new Intent(this, typeof(ConsultaSolicitacaoProdutoActivity));
                        StartActivityForResult(intent, 0);
                    });
                    break;
                case Resource.Id.ovM_Analise:
                    Salvar(callback: (salvou) =>
                    {
                        if (!salvou)
                            return;

                        intent = new Intent(this, typeof(SolicitacaoAnaliseActivity));
                        StartActivityForResult(intent, 0);
                    });
                    break;
                case Resource.Id.ovM_Seguidor:
                    Salvar(callback: (salvou) =>
                    {
                        if (!salvou)
                            return;

                        intent = new Intent(this, typeof(ConsultaSolicitacaoSeguidorActivity));
                        StartActivityForResult(intent, 0);
                    });
                    break;
                case Resource.Id.ovM_Encerrar:
                    Salvar(callback: (salvou) =>
                    {
                        if (!salvou)
                            return;

                        EncerrarSolicitacao();
                    });
                    break;
                case Resource.Id.ovM_Cancelar:
                    Salvar(callback: (salvou) =>
                    {
                        if (!salvou)
                            return;

                        // The justification screen opens only when
                        // RegraSolicitacao.ValidaCancelarSolicitacao allows it.
                        if (RegraSolicitacao.ValidaCancelarSolicitacao())
                        {
                            intent = new Intent(this, typeof(SolicitacaoJustificativaCancelamentoActivity));
                            StartActivityForResult(intent, 1);
                        }
                    });
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Runs only after the rule's validation allows closing and the user confirms. A closed
        /// status row is written with the translated status text; only when that write succeeds is
        /// the in-memory status changed and the screen locked. The negative button does nothing.
        /// </summary>
        private void EncerrarSolicitacao()
        {
            RegraSolicitacao.ValidaEncerrarSolicitacao(callback: (podeEncerrar) =>
            {
                if (podeEncerrar)
                    abreConfirmacao(
                        R.String.geral_Atencao,
                        GetString(R.String.lblMensagemEncerrarSolicitacao),
                         (s1, e1) =>
                        {
                            if (SolicitacaoStatusRepository.Instance.Salvar(
                                new SolicitacaoStatus()
                                {
                                    IDSolicitacao = RegraSolicitacao.solicitacao.IDSolicitacao,
                                    IDStatusSolicitacao = (long)DCStatusSolicitacao.Encerrado,
                                    Descricao = DCStatusSolicitacao.Encerrado.GetAttribute<EnumStatusSolicitacao>().TagTraducao.Traduz()
                                }))
                            {
                                // With the in-memory status set to closed, later calls to Salvar
                                // return at once with success, so menu actions still open child
                                // screens.
                                RegraSolicitacao.solicitacao.IDStatusSolicitacao = (long)DCStatusSolicitacao.Encerrado;
                                VerificaSeBloqueiaEdicao();
                            }
                        },
                        (s1, e1) =>
                        {
                        });
            });
        }

        /// <summary>
        /// For a closed record, validation and saving are skipped and success is reported.
        /// Otherwise AssociaValoresCampos must pass; then, when deveSalvar is true, product
        /// presence is checked, any pending analysis is written, the record is saved and emails are
        /// generated. The callback receives false on a validation failure, missing products or a
        /// failed save.
        /// </summary>
        private async void Salvar(bool deveSalvar = true, Action<bool> callback = null)
        {
            if (RegraSolicitacao.solicitacao.IDStatusSolicitacao == (long)DCStatusSolicitacao.Encerrado)
            {
                callback?.Invoke(true);
                return;
            }
            
            var retorno = true;

            if (AssociaValoresCampos())
            {
                if (deveSalvar)
                {
                    // Types that require product data cannot be saved until at least one product
                    // is attached to the record.
                    if (tipoSolicitacao.RequerDadosProduto)
                    {
                        retorno = await RegraSolicitacao.ExistemProdutosNaSolicitacaoAsync();
                        if (!retorno)
                        {
                            callback?.Invoke(false);
                            return;
                        }
                    }

                    var NovaAnalise = false;
                    long? IDAnalise = null;

                    // RegraSolicitacao.solicitacaoAnalise holds an analysis waiting to be written,
                    // and an ID of -1 marks it as new. Its ID is read after SalvarOuAtualizar, so
                    // the email gets whatever ID the repository left on the object. It is then set
                    // to null so the next save does not write it again.
                    if (RegraSolicitacao.solicitacaoAnalise != null)
                    {
                        if (RegraSolicitacao.solicitacaoAnalise.IDSolicitacaoAnalise == -1)
                            NovaAnalise = true;

                        new SolicitacaoAnaliseRepository().SalvarOuAtualizar(RegraSolicitacao.solicitacaoAnalise);

                        if (NovaAnalise)
                            IDAnalise = RegraSolicitacao.solicitacaoAnalise.IDSolicitacaoAnalise;

                        RegraSolicitacao.solicitacaoAnalise = null;
                    }

                    retorno = await RegraSolicitacao.SalvarSolicitacao(RegraSolicitacao.solicitacao);
                    // The | binds tighter than &&, so this reads as retorno && (NovaSolicitacao |
                    // NovaAnalise). Example: save succeeded, NovaSolicitacao false, NovaAnalise
                    // true, so the email runs for the new analysis with its IDAnalise.
                    if (retorno && RegraSolicitacao.NovaSolicitacao | NovaAnalise)
                    {
                        await new ServiceGerarEmailBO().GerarEmailENotificacaoSolicitacao(solicitacaoId: RegraSolicitacao.solicitacao.IDSolicitacao, novaSolicit: RegraSolicitacao.NovaSolicitacao, IDAnalise: IDAnalise);
                        // Cleared after the email so later saves of the same record do not send
                        // the creation notice again.
                        RegraSolicitacao.NovaSolicitacao = false;
                    }
                }
                callback?.Invoke(retorno);
                return;
            }

            callback?.Invoke(false);
        }

        /// <summary>
        /// Focus moves to the layout first so no field is still in edit while the form is
        /// validated; validation failure returns false and nothing is copied.
        /// </summary>
        private bool AssociaValoresCampos()
        {
            LayoutParent.RequestFocus();
            if (!fv.Validate(FormElements))
                return false;

            // Free-text contact is kept only in edit mode with non-empty text and a partner; in
            // every other case Contato becomes null and only IDContato identifies the contact.
            if (RegraSolicitacao.solicitacao.EditarContato && ovTXT_ContatoEdit.Text != "")
            {
                if (this.parceiro != null)
                    RegraSolicitacao.solicitacao.Contato = ovTXT_ContatoEdit.Text;
                else
                {
                    DCUtils.MostraMensagem(GetString(R.String._MensagemNecessarioPreencher, nomenclaturaParceiro));
                    return false;
                }
            }
            else
                RegraSolicitacao.solicitacao.Contato = null;

            // Optional selections are copied with ?., so a cleared popup stores null ID and
            // description.
            RegraSolicitacao.solicitacao.IDSolicitacaoOrigem = solicitacaoOrigem?.IDSolicitacaoOrigem;
            RegraSolicitacao.solicitacao.DescricaoSolicitacaoOrigem = solicitacaoOrigem?.Descricao;
            RegraSolicitacao.solicitacao.IDLocal = local?.idLocal;
            RegraSolicitacao.solicitacao.IDContato = contato?.idContato;
            RegraSolicitacao.solicitacao.IDTipoCriticidade = tipoCriticidade?.IDTipoCriticidade;
            RegraSolicitacao.solicitacao.DescricaoTipoCriticidade = tipoCriticidade?.Descricao;
            // Area and type are dereferenced directly; once validation passes both are expected to
            // be set.
            RegraSolicitacao.solicitacao.IDAreaDeNegocio = areaDeNegocio.IDAreaDeNegocio;
            RegraSolicitacao.solicitacao.DescricaoAreaDeNegocio = areaDeNegocio.Descricao;
            RegraSolicitacao.solicitacao.IDTipoSolicitacao = tipoSolicitacao.IDTipoSolicitacao;
            RegraSolicitacao.solicitacao.DescricaoTipoSolicitacao = tipoSolicitacao.Descricao;
            RegraSolicitacao.solicitacao.RequerAcaoCorretiva = tipoSolicitacao.RequerAcaoCorretiva;
            RegraSolicitacao.solicitacao.RequerParceiro = tipoSolicitacao.RequerParceiro;
            RegraSolicitacao.solicitacao.RequerContato = tipoSolicitacao.RequerContato;
            RegraSolicitacao.solicitacao.RequerProdutoQtd = tipoSolicitacao.RequerProdutoQtd;
            RegraSolicitacao.solicitacao.RequerLote = tipoSolicitacao.RequerLote;
            RegraSolicitacao.solicitacao.RequerNfPedido = tipoSolicitacao.RequerNfPedido;
            RegraSolicitacao.solicitacao.Descricao = ovTXT_Descricao.Text.Trim();
            RegraSolicitacao.solicitacao.IDParceiro = this.parceiro?.idParceiro;
            RegraSolicitacao.solicitacao.NomeParceiro = this.parceiro?.nome;
            // Fields tied to the type's Requer flags are stored only when the type requires them
            // and set to null otherwise, so text left in a hidden row is not saved.
            RegraSolicitacao.solicitacao.PessoaReferida = tipoSolicitacao.RequerPessoa ? ovTXT_PessoaReferida.Text.Trim() : null;
            RegraSolicitacao.solicitacao.PecaMaquina = tipoSolicitacao.RequerPecaMaquina ? ovTXT_PecaMaquina.Text.Trim() : null;
            RegraSolicitacao.solicitacao.IDServico = tipoSolicitacao.RequerTipoServico ? servicoAreaDeNegocio.IDServico : null;
            RegraSolicitacao.solicitacao.DescricaoServico = tipoSolicitacao.RequerTipoServico ? servicoAreaDeNegocio.Descricao : null;
            RegraSolicitacao.solicitacao.DataPrevistaConclusao = ovTXT_DataConclusaoPrevista.Text.ParseDateTime();
            // The status description is set to the open-status text on every save that reaches
            // here; closed records never get here because Salvar returns before calling this
            // method.
            RegraSolicitacao.solicitacao.DescricaoSolicitacaoStatus = DCStatusSolicitacao.EmAberto.GetAttribute<EnumStatusSolicitacao>().TagTraducao.Traduz();
            return true;
        }

        /// <summary>
        /// Loads a stored record, or reuses the one passed in, when the shared record is not new;
        /// otherwise prepares a new one. A null load shows a message, locks all fields and disables
        /// menu group 0.
        /// </summary>
        private async Task PreencheTela(domain.solicitacao.Solicitacao solicitacao = null)
        {
            if (!RegraSolicitacao.solicitacao.Novo || solicitacao != null)
            {
                RegraSolicitacao.solicitacao = solicitacao ?? await SolicitacaoRepository.Instance.GetSolicitacaoAsync(RegraSolicitacao.solicitacao.IDSolicitacao);
                if (RegraSolicitacao.solicitacao == null)
                {
                    DCUtils.MostraMensagem(GetString(R.String.solicitacao_atendimento));
                    fv.BloquearCampos(FormElements, true);
                    menuOption.SetGroupEnabled(0, false);
                    return;
                }

                ovTXT_Codigo.Text = RegraSolicitacao.solicitacao.Codigo;
                // ToShortDateString formats with the device's current culture.
                ovTXT_DataHora.Text = RegraSolicitacao.solicitacao.DataHoraCadastro.ToShortDateString();
                ovTXT_Origem.Text = RegraSolicitacao.solicitacao.DescricaoSolicitacaoOrigem;
                ovTXT_DataConclusaoPrevista.Text = RegraSolicitacao.solicitacao.DataPrevistaConclusao?.ToShortDateString();
                ovTXT_Usuario.Text = RegraSolicitacao.solicitacao.NomeUsuario;
                ovTXT_Criticidade.Text = RegraSolicitacao.solicitacao.DescricaoTipoCriticidade;
                ovTXT_Parceiro.Text = RegraSolicitacao.solicitacao.NomeParceiro;
                ovTXT_AreaDeNegocio.Text = RegraSolicitacao.solicitacao.DescricaoAreaDeNegocio;
                ovTXT_TipoDeSolicitacao.Text = RegraSolicitacao.solicitacao.DescricaoTipoSolicitacao;
                ovTXT_PessoaReferida.Text = RegraSolicitacao.solicitacao.PessoaReferida;
                ovTXT_PecaMaquina.Text = RegraSolicitacao.solicitacao.PecaMaquina;
                ovTXT_TipoDeServico.Text = RegraSolicitacao.solicitacao.DescricaoServico;
                ovTXT_Descricao.Text = RegraSolicitacao.solicitacao.Descricao;
                // Both contact fields start with the stored free-text contact; the helpers called
                // below may overwrite the selector's text.
                ovTXT_Contato.Text = RegraSolicitacao.solicitacao.Contato;
                ovTXT_ContatoEdit.Text = RegraSolicitacao.solicitacao.Contato;

                // InicializaSeletores must run first, because the two helpers and
                // ControlaCamposTipoSolicitacao read the fields it sets. The later helper wins:
                // with a local set and no contact, the local's contact name is written and then
                // the contact helper clears it.
                await InicializaSeletores(RegraSolicitacao.solicitacao);
                PreencheDadosDoContatoDoLocal(local);
                PreencheDadosDoContatoParceiro(contato);
                ControlaCamposTipoSolicitacao(tipoSolicitacao);
                // Set after PreencheDadosDoContatoDoLocal, which empties this field when local is
                // null.
                ovTXT_Local.Text = local?.descLocal;
                if (RegraSolicitacao.solicitacao.EditarContato)
                {
                    ovTXT_ContatoEdit.Visibility = ViewStates.Visible;
                    ovTXT_Contato.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                // The ID comes from DralaTra's next-ID call for the SOLICITACAO key, and the code
                // is its absolute value plus S. Example: ID -42 gives code 42S. Math.Abs throws
                // OverflowException for long.MinValue.
                RegraSolicitacao.solicitacao.IDSolicitacao = DralaTra.getInstance().getNextID("SOLICITACAO");
                RegraSolicitacao.solicitacao.Codigo = $"{Math.Abs(RegraSolicitacao.solicitacao.IDSolicitacao)}S";
                RegraSolicitacao.solicitacao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                RegraSolicitacao.solicitacao.NomeUsuario = MobileContext.Instance.getUsuarioNome();

                ovTXT_Codigo.Text = RegraSolicitacao.solicitacao.Codigo;
                ovTXT_DataHora.Text = Contexto.Instance.DataHoraAtual.ToShortDateString();
                ovTXT_Usuario.Text = RegraSolicitacao.solicitacao.NomeUsuario;
            }
        }

        /// <summary>
        /// Origin, criticality, partner, area and service are rebuilt as objects carrying only ID
        /// and description, enough for AssociaValoresCampos to write them back. Local and contact
        /// are queried by stored ID and are null when nothing matches. The type is loaded in full
        /// because its Requer flags drive visibility and saving.
        /// </summary>
        private async Task InicializaSeletores(domain.solicitacao.Solicitacao solicitacao)
        {
            if (solicitacao.IDSolicitacaoOrigem != null)
                solicitacaoOrigem = new SolicitacaoOrigem
                {
                    IDSolicitacaoOrigem = (long)solicitacao.IDSolicitacaoOrigem,
                    Descricao = solicitacao.DescricaoSolicitacaoOrigem
                };

            if (solicitacao.IDTipoCriticidade != null)
                tipoCriticidade = new TipoCriticidade
                {
                    IDTipoCriticidade = (long)solicitacao.IDTipoCriticidade,
                    Descricao = solicitacao.DescricaoTipoCriticidade
                };

            if (solicitacao.IDParceiro != null)
            {
                parceiro = new Parceiro
                {
                    idParceiro = (long)solicitacao.IDParceiro,
                    nome = solicitacao.NomeParceiro
                };

                // Local and contact are queried per partner, so they are only restored when the
                // record has a partner.
                if (solicitacao.IDLocal != null)
                    local = LocalRepository.Instance.findLocaisPorParceiroAtendimento((long)solicitacao.IDParceiro, true, false, false, solicitacao.IDLocal).FirstOrDefault();

                if (solicitacao.IDContato != null)
                    contato = ContatoRepository.Instance.findContatoParceiro((long)solicitacao.IDParceiro, true, solicitacao.IDContato).FirstOrDefault();
            }

            areaDeNegocio = new AreaDeNegocio
            {
                IDAreaDeNegocio = solicitacao.IDAreaDeNegocio,
                Descricao = solicitacao.DescricaoAreaDeNegocio
            };

            tipoSolicitacao = await TipoSolicitacaoRepository.Instance.GetTipoSolicitacaoAsync(solicitacao.IDTipoSolicitacao);

            // The service object is created even when IDServico is null; AssociaValoresCampos only
            // reads it when the type requires a service.
            servicoAreaDeNegocio = new ServicoAreaDeNegocio
            {
                IDServico = solicitacao.IDServico,
                IDAreaDeNegocio = areaDeNegocio.IDAreaDeNegocio,
                Descricao = solicitacao.DescricaoServico
            };
        }

        /// <summary>
        /// Each optional field and its TableRow two parents up are shown or hidden together; the
        /// cast assumes that layout nesting. Menu items use ?. because the options menu may not
        /// exist yet during OnCreate. Validation is prepared again at the end so the changed
        /// required flags take effect.
        /// </summary>
        private async void ControlaCamposTipoSolicitacao(TipoSolicitacao tipoSolicitacao)
        {
            this.ovTXT_PessoaReferida.Visibility = tipoSolicitacao.RequerPessoa ? ViewStates.Visible : ViewStates.Gone;
            ((TableRow)this.ovTXT_PessoaReferida.Parent.Parent).Visibility = tipoSolicitacao.RequerPessoa ? ViewStates.Visible : ViewStates.Gone;
            this.ovTXT_PecaMaquina.Visibility = tipoSolicitacao.RequerPecaMaquina ? ViewStates.Visible : ViewStates.Gone;
            ((TableRow)this.ovTXT_PecaMaquina.Parent.Parent).Visibility = tipoSolicitacao.RequerPecaMaquina ? ViewStates.Visible : ViewStates.Gone;
            this.ovTXT_TipoDeServico.Visibility = tipoSolicitacao.RequerTipoServico ? ViewStates.Visible : ViewStates.Gone;
            ((TableRow)this.ovTXT_TipoDeServico.Parent.Parent).Visibility = tipoSolicitacao.RequerTipoServico ? ViewStates.Visible : ViewStates.Gone;
            menuOption?.FindItem(Resource.Id.ovM_Produto).SetVisible(tipoSolicitacao.RequerDadosProduto);
            await SolicitacaoRepository.Instance.GetPriorizacao(tipoSolicitacao.IDTipoSolicitacao);
            menuOption?.FindItem(Resource.Id.ovM_Prioridade).SetVisible(true);
            await ControlaNivelPriorizacao();
            // The feedback item shows only when the repository count for this record is above
            // zero.
            if (await SolicitacaoNotaRepository.Instance.GetLiberarFeedback(RegraSolicitacao.solicitacao.IDSolicitacao) > 0)
                menuOption?.FindItem(Resource.Id.ovM_FeedbackCliente).SetVisible(true);
            else
                menuOption?.FindItem(Resource.Id.ovM_FeedbackCliente).SetVisible(false);
            ovTXT_Parceiro.attr_isRequired = tipoSolicitacao.RequerParceiro;
            ovTXT_Contato.attr_isRequired = tipoSolicitacao.RequerContato;
            ovTXT_ContatoEdit.attr_isRequired = tipoSolicitacao.RequerContato;
            fv.PrepareValidation(FormElements, false, true, null);
        }

        /// <summary>
        /// When editing is not blocked and the record already has at least one product, area and
        /// type are disabled so the products stay under the type they were entered for.
        /// </summary>
        private async Task ControlaCampos()
        {
            if (!RegraSolicitacao.DeveBloquearEdicao(RegraSolicitacao.solicitacao))
            {
                var produtos = await SolicitacaoProdutoRepository.Instance.GetQuantidadeProdutosNaSolicitacaoAsync(RegraSolicitacao.solicitacao.IDSolicitacao) > 0;
                ovTXT_AreaDeNegocio.Enabled = !produtos;
                ovTXT_TipoDeSolicitacao.Enabled = !produtos;
            }

            // The partner caption uses the configurable partner label rather than a fixed string.
            ovTV_Parceiro.Text = nomenclaturaParceiro;

        }
        /// <summary>
        /// With a local, copies its contact name into the contact field and leaves the local text
        /// as is; with null, only the local text is cleared, not the contact text.
        /// </summary>
        private void PreencheDadosDoContatoDoLocal(Local local)
        {
            if (local != null)
            {
                this.ovTXT_Contato.Text = local.nomeContato;
                return;
            }
            ovTXT_Local.Text = String.Empty;
        }

        /// <summary>
        /// Nothing happens for a record not yet stored. A blocked record gets locked fields and
        /// loses the save and options items; a record marked Seguidor gets locked fields and loses
        /// close and cancel. menuOption is used without ?., so this must run after the menu exists.
        /// </summary>
        private void VerificaSeBloqueiaEdicao()
        {
            if (!RegraSolicitacao.ExisteSolicitacao(RegraSolicitacao.solicitacao?.IDSolicitacao))
                return;

            if (tipoSolicitacao != null)
                menuOption?.FindItem(Resource.Id.ovM_Produto).SetVisible(tipoSolicitacao.RequerDadosProduto);

            if (RegraSolicitacao.DeveBloquearEdicao(RegraSolicitacao.solicitacao))
            {
                fv.BloquearCampos(FormElements, true);
                menuOption.FindItem(Resource.Id.ovM_Salvar).SetVisible(false);
                menuOption.FindItem(Resource.Id.ovM_Opcoes).SetVisible(false);
            }

            if (RegraSolicitacao.solicitacao.Seguidor)
            {
                fv.BloquearCampos(FormElements, true);
                menuOption.FindItem(Resource.Id.ovM_Encerrar).SetVisible(false);
                menuOption.FindItem(Resource.Id.ovM_Cancelar).SetVisible(false);
                return;
            }
        }

        /// <summary>
        /// Shows close and cancel once a record has been stored, for example a new record saved on
        /// the way into a child screen. Example: new record, user opens history, Salvar stores it;
        /// on return close is hidden and the record exists, so close (with permission) and cancel
        /// appear.
        /// </summary>
        private void ExibeMenuOpcaoCancelarEncerrar()
        {
            if (RegraSolicitacao.solicitacao.Seguidor)
            {
                menuOption.FindItem(Resource.Id.ovM_Encerrar).SetVisible(false);
                menuOption.FindItem(Resource.Id.ovM_Cancelar).SetVisible(false);
                return;
            }

            // A visible close item means the menu is already set up, so nothing is changed.
            if (menuOption.FindItem(Resource.Id.ovM_Encerrar).IsVisible)
                return;

            if (RegraSolicitacao.ExisteSolicitacao(RegraSolicitacao.solicitacao?.IDSolicitacao))
            {
                menuOption.FindItem(Resource.Id.ovM_Encerrar).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao._542));
                menuOption.FindItem(Resource.Id.ovM_Cancelar).SetVisible(true);
            }
        }

        /// <summary>
        /// The same steps run whatever resultCode is: form elements and validation are rebuilt,
        /// fields and menu refreshed, and the priority level read again.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            FormElements = el.ItensMenu(LayoutParent, false, true, false);
            fv.PrepareValidation(FormElements, false, true, null);
            await ControlaCampos();
            ExibeMenuOpcaoCancelarEncerrar();
            await ControlaNivelPriorizacao();
            switch (requestCode)
            {
                case 1:
                case 2:
                    // After cancel justification or feedback, the lock state is checked again,
                    // since those screens may change the shared record.
                    VerificaSeBloqueiaEdicao();
                    break;
                case 3:
                    // After history, the screen is refilled from the in-memory shared record,
                    // passed in so no repository reload happens.
                    await PreencheTela(RegraSolicitacao.solicitacao);
                    break;
            }
        }

        public override async void OnBackPressed()
        {
            // A locked record cannot be changed, so leaving needs no save.
            if (RegraSolicitacao.DeveBloquearEdicao(RegraSolicitacao.solicitacao))
            {
                base.OnBackPressed();
                return;
            }

            var existeSolicitacao = SolicitacaoRepository.Instance.ExisteSolicitacao(RegraSolicitacao.solicitacao.IDSolicitacao);
            // For a request that was never stored, the user is asked first. YES leaves without
            // saving. Any other answer goes on to the save below.
            if (!existeSolicitacao)
            {
                var msgCancelarSolicitacao = await Show_Dialog.Alert(
                    this.GetString(R.String.geral_Atencao),
                    this.GetString(R.String.lblDesejaSairSemSalvar),
                    false,
                    false,
                    Show_Dialog.MessageResult.YES,
                    Show_Dialog.MessageResult.NO);

                if (msgCancelarSolicitacao == Show_Dialog.MessageResult.YES)
                {
                    base.OnBackPressed();
                    return;
                }
            }

            // A failed validation or save keeps the screen open; the activity closes only after a
            // successful save.
            Salvar(callback: (salvou) =>
            {
                if (!salvou)
                    return;

                base.OnBackPressed();
            });
        }

        /// <summary>
        /// The phone text joins telephone and mobile with " / ", dropping empty parts. Example:
        /// telephone 3333 and no mobile gives "3333$", which splits to one part, so "3333"; with
        /// both, "3333 / 9999". Null clears name, phones and email.
        /// </summary>
        private void PreencheDadosDoContatoParceiro(Contato contato)
        {
            if (contato != null)
            {
                ovTXT_Contato.Text = contato.nome;
                ovTXT_TelefoneCelular.Text = String.Join(" / ", (contato.telefone + "$" + contato.celular).Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries));
                ovTXT_Email.Text = contato.email;
                return;
            }
            ovTXT_Contato.Text = String.Empty;
            ovTXT_TelefoneCelular.Text = String.Empty;
            ovTXT_Email.Text = String.Empty;
        }

        /// <summary>
        /// Needs tipoSolicitacao set, as it is dereferenced for the query. When a priority level
        /// exists, criticality is disabled and shows the level's description, and its ID is stored
        /// on the record; otherwise the record's level ID is set to 0.
        /// </summary>
        private async Task ControlaNivelPriorizacao()
        {
            var nivelPriorizacao = await ItemQuestionarioSolicitacaoRepository.Instance.GetNivelPriorizacaoSolicitacao(RegraSolicitacao.solicitacao.IDSolicitacao, tipoSolicitacao.IDTipoSolicitacao);
            if (nivelPriorizacao != null)
            {
                ovTXT_Criticidade.Text = String.Empty;
                ovTXT_Criticidade.Enabled = false;
                ovTXT_Criticidade.Text = nivelPriorizacao.Descricao;
                RegraSolicitacao.solicitacao.IdSolicitacaoNivelPriorizacao = nivelPriorizacao.IdSolicitacaoNivelPriorizacao;
            }
            else
                RegraSolicitacao.solicitacao.IdSolicitacaoNivelPriorizacao = 0;
        }
        #endregion
    }
}
