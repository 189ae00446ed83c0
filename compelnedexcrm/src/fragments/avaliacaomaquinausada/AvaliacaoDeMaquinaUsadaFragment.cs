/*
 * Loads one used-machine evaluation and shows its header data on this screen. OnCreate puts an
 * evaluation holding only the id from the intent into the static
 * AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada. OnCreateView inflates the layout
 * once and starts PreencheTela, which replaces that object with the full record. PreencheTela then
 * checks that the current user is registered for the record's stage at the current branch, and
 * only then fills the fields and the Local property. Other screens use the same static object, and
 * the map, questionnaire and correction buttons read it, so they depend on this load having
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.avaliacaodemaquinausada;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Drarator.Commom;

namespace com.pelnedex.crm.fragments.avaliacaomaquinausada
{
    /// <summary>
    /// Fragment for the evaluation's summary page, hosted only by
    /// AvaliacaoDeMaquinaUsadaPrincipalActivity because of the cast in the activity property.
    /// </summary>
    public class AvaliacaoDeMaquinaUsadaFragment : CRMFragment
    {

        #region Atributos

        private View view;
        /// <summary>
        /// Set to true when PreencheTelaAvaliacaoMaquinaUsada puts the screen in read-only mode;
        /// the questionnaire button then sends visualizar=1 even when the intent did not ask for
        /// it.
        /// </summary>
        internal bool _Visualizar = false;

        #endregion

        #region Elementos

        /// <summary>
        /// Casts the host activity on every access, so hosting this fragment in any other activity
        /// throws InvalidCastException.
        /// </summary>
        AvaliacaoDeMaquinaUsadaPrincipalActivity activity => (AvaliacaoDeMaquinaUsadaPrincipalActivity)newActivity;

        private long? IDAvaliacaoMaquina { get; set; }

        /// <summary>
        /// Each view property looks up the control again on every access, and they only work once
        /// OnCreateView has assigned view.
        /// </summary>
        private TableLayout ovTL_Parent => view.FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private EditText ovTXT_Codigo => view.FindViewById<EditText>(Resource.Id.ovTXT_Codigo);
        private EditText ovTXT_StatusAvaliacao => view.FindViewById<EditText>(Resource.Id.ovTXT_StatusAvaliacao);
        private EditText ovTXT_Parceiro => view.FindViewById<EditText>(Resource.Id.ovTXT_Parceiro);
        private EditText ovTXT_DataSolicitacaoAvaliacao => view.FindViewById<EditText>(Resource.Id.ovTXT_DataSolicitacaoAvaliacao);
        private EditText ovTXT_Filial => view.FindViewById<EditText>(Resource.Id.ovTXT_Filial);
        private EditText ovTXT_Solicitante => view.FindViewById<EditText>(Resource.Id.ovTXT_Solicitante);
        private EditText ovTXT_Grupo => view.FindViewById<EditText>(Resource.Id.ovTXT_Grupo);
        private EditText ovTXT_Marca => view.FindViewById<EditText>(Resource.Id.ovTXT_Marca);
        private EditText ovTXT_Linha => view.FindViewById<EditText>(Resource.Id.ovTXT_Linha);
        private EditText ovTXT_Familia => view.FindViewById<EditText>(Resource.Id.ovTXT_Familia);
        private EditText ovTXT_Produto => view.FindViewById<EditText>(Resource.Id.ovTXT_Produto);
        private EditText ovTXT_AnoFabricacao => view.FindViewById<EditText>(Resource.Id.ovTXT_AnoFabricacao);
        private EditText ovTXT_Chassi => view.FindViewById<EditText>(Resource.Id.ovTXT_Chassi);
        private EditText ovTXT_Local => view.FindViewById<EditText>(Resource.Id.ovTXT_Local);
        private EditText ovTXT_Valor => view.FindViewById<EditText>(Resource.Id.ovTXT_Valor);
        private EditText ovTXT_DataAvaliacao => view.FindViewById<EditText>(Resource.Id.ovTXT_DataAvaliacao);
        private EditText ovTXT_Avaliador => view.FindViewById<EditText>(Resource.Id.ovTXT_Avaliador);
        private Button ovBTN_IniciarAvaliacao => view.FindViewById<Button>(Resource.Id.ovBTN_IniciarAvaliacao);
        private ImageButton ovBTN_Local => view.FindViewById<ImageButton>(Resource.Id.ovBTN_Local);

        private Button ovBT_CorrecaoDesejada => view.FindViewById<Button>(Resource.Id.ovBT_CorrecaoDesejada);
        private LinearLayout ovLL_CorrecaoDesejada => view.FindViewById<LinearLayout>(Resource.Id.ovLL_CorrecaoDesejada);

        #endregion


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;
            // Uses -1 as the "no extra" marker. Only when an id was passed is a new evaluation
            // created that holds just that id; otherwise the controller keeps whatever object it
            // already had. PreencheTela later reads this id to fetch the full record.
            if (activity.Intent.GetLongExtra("idAvaliacaoMaquinaAplicada", -1) != -1)
            {
                AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada = new AvaliacaoMaquinaAplicada();
                AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.IDAvaliacaoMaquinaAplicada = activity.Intent.GetLongExtra("idAvaliacaoMaquinaAplicada", -1);
            }
        }

        private void OvBTN_Local_Click(object sender, EventArgs e)
        {
            // Falls back to the city's coordinates when the place has no latitude of its own (the
            // same rule applies to longitude below). Local is only set by
            // PreencheTelaAvaliacaoMaquinaUsada, so this handler relies on that load having run.
            var latitude = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Local.Latitude == null ? AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Local.LatitudeCidade : AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Local.Latitude;
            var longitude = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Local.Longitude == null ? AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Local.LongitudeCidade : AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Local.Longitude;

            // Builds a standard Android geo URI, for example "geo:-23.5,-46.6", and lets any
            // installed map app handle the ACTION_VIEW intent.
            var uri = Android.Net.Uri.Parse("geo:" + latitude + "," + longitude);
            var intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }

        private void OvBTN_IniciarAvaliacao_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(activity, typeof(AvaliacaoDeMaquinaUsadaQuestionarioActivity));
            // The questionnaire opens read-only when the caller asked for view mode, when this
            // screen already switched to it, or when the status is Processada, Offline,
            // Aguardando_Aprovacao or Reprovada.
            if (activity.Intent.GetStringExtra("visualizar") == ("1") || this._Visualizar
                ||
                AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Situacao ==
                AvaliacaoMaquinaSituacao.Processada
                ||
                AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Situacao ==
                AvaliacaoMaquinaSituacao.Offline
                ||
                AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Situacao ==
                AvaliacaoMaquinaSituacao.Aguardando_Aprovacao
                ||
                AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Situacao ==
                AvaliacaoMaquinaSituacao.Reprovada
            )
            {
                intent.PutExtra("visualizar", "1");
            }

            // Started with request code 0; the questionnaire reads the same static evaluation
            // rather than data carried in the intent.
            StartActivityForResult(intent, 0);

        }




        #region Layout

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The inflated view is cached, so when the ViewPager recreates the page, inflation,
            // the click handlers and the data load run only once per fragment instance and the
            // handlers are never added twice.
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.AvaliacaoDeMaquinaUsadaFragment, container, false);

                ovBTN_IniciarAvaliacao.Click += OvBTN_IniciarAvaliacao_Click;
                ovBTN_Local.Click += OvBTN_Local_Click;
                ovBT_CorrecaoDesejada.Click += ovBT_CorrecaoDesejada_Click;

                // Builds the form element list from the parent table and registers it with the
                // activity's validation helper before any data arrives.
                activity.elementForm = activity.elementsLayout.ItensMenu(ovTL_Parent);
                activity.formValidation.PrepareValidation(activity.elementForm);

                // The load is posted to the UI thread as an async lambda; PreencheTela catches its
                // own exceptions, so a failure closes the activity instead of crashing.
                activity.RunOnUiThread(async () => await PreencheTela());
            }

            return view;
        }

        private async void ovBT_CorrecaoDesejada_Click(object sender, EventArgs e)
        {
            // The fetched justification is only checked for presence: when it is null nothing
            // happens, and the opened correction screen gets no extras from here.
            AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacaoBO avaliacaoMaquinaAplicadaBloqueioEtapaAprovacaoBO = new AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacaoBO(null, null);
            var dados = await avaliacaoMaquinaAplicadaBloqueioEtapaAprovacaoBO.GetJustificativaCorrecao(AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.IDAvaliacaoMaquinaAplicada);
            if (dados != null)
                DroidUtils.AbreActivity(new Intent(activity, typeof(ConsultaDadosCorrecaoAvaliadaoDeMaquinaUsadaActivity)), 0);
        }

        /// <summary>
        /// Adds nothing to the base behaviour; HasOptionsMenu set in OnCreate is what lets this
        /// fragment receive menu calls.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return base.OnOptionsItemSelected(item);
        }

        #endregion

        #region Rotina
        private async Task PreencheTela()
        {
            // The progress dialog covers the whole load, including the permission check and field
            // filling, and is dismissed in finally whether the load succeeds or fails.
            var tpd = new TransparentProgressDialog(activity, Resource.Drawable.progress1);
            tpd.Show();
            try
            {
                // Replaces the id-only object with the full record, so every later step reads this
                // fetched instance.
                AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada =
                   await avaliacaoMaquinaAplicadaBO.GetAsync(
                       AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.IDAvaliacaoMaquinaAplicada, true);

                // The branch and user of the logged-in session are what the stage permission check
                // compares against.
                var idFilialContexto = Contexto.Instance.IDFilial;
                var idUsuarioContexto = Contexto.Instance.IDUsuario;

                #region Configurações ao iniciar a tela

                if (AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Situacao == AvaliacaoMaquinaSituacao.Aguardando_Aprovacao)
                {
                    DCUtils.MostraMensagem(TZ.MSG_AVALIACAOMAQUINA_AGUARDANDOAPROVACAO(), DCMessagePosition.BOTTOM);
                }

                if (AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Situacao == AvaliacaoMaquinaSituacao.Reprovada)
                {
                    DCUtils.MostraMensagem(TZ.MSG_AVALIACAOMAQUINA_REPROVADA(), DCMessagePosition.BOTTOM);
                }

                // The button text is an icon glyph, which only shows correctly once the Font
                // Awesome typeface below has been applied.
                ovBT_CorrecaoDesejada.Text = FAUtil.GetCheatSheet("info-circle");
                ovBT_CorrecaoDesejada.SetTypeface(Typefaces.get(this.Context, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);

                // The correction-details panel, and so its button, appears only for Corrigida
                // evaluations.
                if (AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Situacao == AvaliacaoMaquinaSituacao.Corrigida)
                {
                    ovLL_CorrecaoDesejada.Visibility = ViewStates.Visible;
                }
                else
                {
                    ovLL_CorrecaoDesejada.Visibility = ViewStates.Gone;
                }

                #endregion

                //Carregar tela da avaliação técnica
                if (AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.IDAvaliacaoMaquinaAplicada != -1)
                {
                    // Picks the permission check from the stage: 1 technical, 2 commercial, 3
                    // financial. Any other stage throws, which lands in the catch below and closes
                    // the screen. When the id is -1, neither the check nor the field filling runs.
                    switch (AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.IDEtapa)
                    {
                        //Avaliação pré-técnica
                        case 1:
                            await ValidarFilialUsuarioTecnica(idFilialContexto, idUsuarioContexto);
                            break;
                        //Avaliação pré-comercial
                        case 2:
                            await ValidarFilialUsuarioComercial(idFilialContexto, idUsuarioContexto);
                            break;
                        //Avaliação financeira
                        case 3:
                            await ValidarFilialUsuarioFinanceira(idFilialContexto, idUsuarioContexto);
                            break;
                        default:
                            throw new Exception(TZ.MSG_USUARIOSEMPERMISSAO_ACESSOETAPASAVALIACAO());
                    }
                }

            }
            catch (Exception ex)
            {
                // The activity is closed first and the message is shown afterwards. Any failure in
                // fetching, the permission check or an unknown stage ends here.
                activity.Finish();
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.BOTTOM);
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// Fetches the branch configurations of this evaluation's configurator for the technical
        /// type and keeps only those for the session branch. Access is granted only if the first
        /// such entry lists the user in its technical user list. For example, entries for branches
        /// 3 and 5 with session branch 5 whose list holds users 10 and 12: user 12 proceeds, user
        /// 11 throws.
        /// </summary>
        private async Task ValidarFilialUsuarioTecnica(long filialContexto, long idUsuarioContexto)
        {
            var configuradorAvaliacaoFilialList = await new ConfiguradorAvaliacaoFilialBO().GetListConfiguradorAvaliacaoFilialAsync(AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.IDConfiguradorAvaliacao, Convert.ToInt64(ConfiguradorAvaliacaoTipoAvaliacaoEnum.TECNICA));
            configuradorAvaliacaoFilialList = configuradorAvaliacaoFilialList.Where(x => x.IDFilial == filialContexto).ToList();
            if (configuradorAvaliacaoFilialList.Count > 0 && configuradorAvaliacaoFilialList.FirstOrDefault().ListConfiguradorAvaliacaoTecnicaFilialUsuario.Where(x => x.IDUsuario == idUsuarioContexto).ToList().Count > 0)
            {
                await PreencheTelaAvaliacaoMaquinaUsada();
            }
            else
            {
                throw new Exception(TZ.MSG_USUARIOSEMPERMISSAO_ACESSOETAPASAVALIACAO());
            }
        }

        /// <summary>
        /// Same rule as the technical check, but with the COMERCIAL type and the commercial user
        /// list of the first matching branch entry.
        /// </summary>
        private async Task ValidarFilialUsuarioComercial(long filialContexto, long idUsuarioContexto)
        {
            var configuradorAvaliacaoFilialList = await new ConfiguradorAvaliacaoFilialBO().GetListConfiguradorAvaliacaoFilialAsync(AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.IDConfiguradorAvaliacao, Convert.ToInt64(ConfiguradorAvaliacaoTipoAvaliacaoEnum.COMERCIAL));
            configuradorAvaliacaoFilialList = configuradorAvaliacaoFilialList.Where(x => x.IDFilial == filialContexto).ToList();
            if (configuradorAvaliacaoFilialList.Count > 0 && configuradorAvaliacaoFilialList.FirstOrDefault().ListConfiguradorAvaliacaoComercialFilialUsuario.Where(x => x.IDUsuario == idUsuarioContexto).ToList().Count > 0)
            {
                await PreencheTelaAvaliacaoMaquinaUsada();
            }
            else
            {
                throw new Exception(TZ.MSG_USUARIOSEMPERMISSAO_ACESSOETAPASAVALIACAO());
            }
        }

        /// <summary>
        /// Same rule again with the FINANCEIRA type and the financial user list; the thrown message
        /// is the same for all three stages.
        /// </summary>
        private async Task ValidarFilialUsuarioFinanceira(long filialContexto, long idUsuarioContexto)
        {
            var configuradorAvaliacaoFilialList = await new ConfiguradorAvaliacaoFilialBO().GetListConfiguradorAvaliacaoFilialAsync(AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.IDConfiguradorAvaliacao, Convert.ToInt64(ConfiguradorAvaliacaoTipoAvaliacaoEnum.FINANCEIRA));
            configuradorAvaliacaoFilialList = configuradorAvaliacaoFilialList.Where(x => x.IDFilial == filialContexto).ToList();
            if (configuradorAvaliacaoFilialList.Count > 0 && configuradorAvaliacaoFilialList.FirstOrDefault().ListConfiguradorAvaliacaoFinanceiraFilialUsuario.Where(x => x.IDUsuario == idUsuarioContexto).ToList().Count > 0)
            {
                await PreencheTelaAvaliacaoMaquinaUsada();
            }
            else
            {
                throw new Exception(TZ.MSG_USUARIOSEMPERMISSAO_ACESSOETAPASAVALIACAO());
            }
        }

        /// <summary>
        /// Fills the fields and decides between edit and read-only mode. It has its own catch, so
        /// its errors never reach PreencheTela's handler; here the message is shown before the
        /// activity is closed.
        /// </summary>
        private async Task PreencheTelaAvaliacaoMaquinaUsada()
        {
            try
            {


                List<ClasseDeProduto> listaClasseDeProduto = new List<ClasseDeProduto>();

                Maquina.NivelMaquinario nivel = new ConfiguracoesBO().GetConfiguracaoNivelMaquinario();

                ClasseDeProdutoBO classeDeProdutoBO = new ClasseDeProdutoBO();

                // Returns the product's class for each configured level. Indexes 0 to 3 fill
                // Grupo, Marca, Linha and Familia below, so fewer than four entries throws
                // ArgumentOutOfRangeException, which the catch turns into a message and a closed
                // screen.
                listaClasseDeProduto = await classeDeProdutoBO.GetClasseDeProdutoPorNivelAsync(nivel, null, AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.MaquinaEntidade.IDProduto);
                AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.MaquinaEntidade.ListaParceiroMaquina = await new ParceiroMaquinaBO().GetListByParceiroAsync(AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Parceiro.IDParceiro);
                // Only the partner's first machine decides the place. When the partner has none,
                // id 0 is passed to LocalBO.Get, and the Local text further down uses
                // null-conditionals in case that returns nothing.
                ParceiroMaquina parceiroMaquina = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.MaquinaEntidade.ListaParceiroMaquina.FirstOrDefault();
                long idLocal = (parceiroMaquina == null) ? 0 : parceiroMaquina.IDLocal.Value;
                AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Local =
                    new LocalBO().Get(idLocal);

                ovTXT_Codigo.Text = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Codigo.ToString();
                // Shows the enum name with underscores turned into spaces, for example
                // Aguardando_Aprovacao becomes "Aguardando Aprovacao".
                ovTXT_StatusAvaliacao.Text = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Situacao.ToString().Replace("_", " ");
                ovTXT_Parceiro.Text = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Parceiro.nome;
                ovTXT_Filial.Text = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Filial.DescricaoFilial;
                // DateTime.MinValue is treated as "no date" and shown as empty text; the
                // registration date below follows the same rule.
                ovTXT_DataSolicitacaoAvaliacao.Text = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.DataAvaliacao != DateTime.MinValue ? AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.DataAvaliacao.ToShortDateString() : string.Empty;
                ovTXT_Solicitante.Text = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.UsuarioEntidade.Nome;
                ovTXT_Grupo.Text = (listaClasseDeProduto[0] == null) ? string.Empty : listaClasseDeProduto[0].ToString();
                ovTXT_Marca.Text = (listaClasseDeProduto[1] == null) ? string.Empty : listaClasseDeProduto[1].ToString();
                ovTXT_Linha.Text = (listaClasseDeProduto[2] == null) ? string.Empty : listaClasseDeProduto[2].ToString();
                ovTXT_Familia.Text = (listaClasseDeProduto[3] == null) ? string.Empty : listaClasseDeProduto[3].ToString();
                ovTXT_Produto.Text = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.MaquinaEntidade.ProdutoEntidade.Descricao;
                // Keeps only the first four characters of Ano, so a shorter value throws and ends
                // in the catch.
                ovTXT_AnoFabricacao.Text = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.MaquinaEntidade.Ano.Substring(0, 4);
                ovTXT_Chassi.Text = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.MaquinaEntidade.Chassi;
                ovTXT_Local.Text = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada?.Local?.Descricao;
                // The "n2" format uses the device culture's group separator and two decimals, for
                // example 1234.5 becomes "1,234.50" in en-US.
                ovTXT_Valor.Text = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.MaquinaEntidade.Valor.ToString("n2");
                ovTXT_DataAvaliacao.Text = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.DataHoraCadastro != DateTime.MinValue ? AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.DataHoraCadastro.ToShortDateString() : string.Empty;
                // Uses the evaluator of the technical evaluation when there is one, otherwise the
                // logged-in user's name.
                ovTXT_Avaliador.Text = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.AvaliacaoTecnicaAplicada?.UsuarioAvaliador ?? Contexto.Instance.Usuario.Nome;
                // Page swiping is turned on only after the header has been filled successfully.
                activity.viewPager.SetPagingEnabled(true);

                //Permite a edição somente na Etapa 1(Técnica).
                //A avaliação técnica deve estar preenchida e também estar no status aberta.
                //Caso a avaliação técnica estiver preenchida e o status offline ou outro qualquer, a tela fica bloqueada. 
                if (AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Situacao == AvaliacaoMaquinaSituacao.Offline || activity.Intent.GetStringExtra("visualizar") == "1"
                    || AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.IDEtapa != 1 || (AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Situacao == AvaliacaoMaquinaSituacao.Processada || AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Situacao == AvaliacaoMaquinaSituacao.Aguardando_Aprovacao || AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Situacao == AvaliacaoMaquinaSituacao.Reprovada)
                )
                {
                    // In read-only mode the button text changes to Visualizar, the activity
                    // switches to view mode, and _Visualizar makes the questionnaire open
                    // read-only too.
                    ovBTN_IniciarAvaliacao.Text = this.GetString(Resource.String.Visualizar);
                    activity.Visualizar();
                    _Visualizar = true;
                }
                else
                {
                    // Editable evaluations get the "continue" text only when already Iniciada in
                    // stage 1; otherwise the button keeps the text from the layout.
                    if (AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Situacao == AvaliacaoMaquinaSituacao.Iniciada && AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.IDEtapa == 1)
                    {
                        ovBTN_IniciarAvaliacao.Text = this.GetString(Resource.String.Continuar_AvaliaodeMaquina);
                    }

                }

            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.BOTTOM);
                activity.Finish();
            };
        }
        #endregion
        #region BO

        /// <summary>
        /// Created with the fragment and used by PreencheTela to fetch the full evaluation record.
        /// </summary>
        private AvaliacaoMaquinaAplicadaBO avaliacaoMaquinaAplicadaBO = new AvaliacaoMaquinaAplicadaBO();

        #endregion
    }
}
