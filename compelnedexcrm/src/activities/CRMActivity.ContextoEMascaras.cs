/*
 * Builds the activity's shared session context and formats tax-ID text fields. RenasceDosMortos
 * rebuilds the MobileContext after the app returns from inactivity. ContextoLogin applies the user
 * to that context, and ContextoTecnicoProdutor then loads the technician flag and unit-of-measure
 * settings from configuration and parameters; ContextoFilialAsync sets the branch and can start
 * the background services. The CPF/CNPJ helpers attach TextChanged handlers whose format depends
 * on MobileContext.Instance.getAtivaRuc(). The field's Tag records which format applied, so getCPF
 * and getCNPJ know how to strip it. The remaining methods find or create an Atendimento for an
 * activity flow, relink pending agendas, load flow records, build a PDF viewer intent and convert
 * between dp and px.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.arquitetura;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.atendimentoprodutor;
using com.pelnedex.crm.arquitetura.repository.unidadedemedida;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.usuario;
using Usuario = com.pelnedex.crm.domain.usuario.Usuario;
using com.pelnedex.crm.domain.filial;
using Filial = com.pelnedex.crm.domain.filial.Filial;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.unidadedemedida;
using Java.IO;
using Android.OS;
using System.Text.RegularExpressions;
using CRM.Entidades.entidades;
using CRM.Regras.utils;
using com.pelnedex.crm.com.pelnedex.crm.interfaceUtils;
using CRM.Regras;
using PCLStorage;
using CRM.Regras.regras;
using CRM.DAO;
using CRM.Entidades.container;
using global::com.pelnedex.crm.services;
using com.pelnedex.crm.services;

namespace com.pelnedex.crm.activities
{
    public partial class CRMActivity : FragmentActivity, IDialogInterfaceOnKeyListener
    {
        
        /// <summary>
        /// Static, so one instance is shared by every CRMActivity subclass for the life of the
        /// process.
        /// </summary>
        public static ElementsLayout el = new ElementsLayout();
        public static FormValidation fv = new FormValidation();
        private static int ultimoRequestCode = -1;
        private static string chave = string.Empty;

        /// <summary>
        /// Rebuilds the session after the app comes back from inactivity. On the database-sending
        /// sync screen it only restarts the app and finishes. Everywhere else it recreates the
        /// MobileContext on the database from SetupBanco, logs in the user stored in the database,
        /// starts the common context on database.db, and then restarts the app. fechandoActivity is
        /// set on both paths.
        /// </summary>
        protected void RenasceDosMortos()
        {
            DCUtils.EnviaInsights(new Exception("O sistema se recuperou do período de inatividade...."), "RenasceDosMortos()");
            DCUtils.MostraMensagem(null, "O sistema se recuperou do período de inatividade....", DCMessagePosition.CENTER);
            DCUtils.MostraMensagem(null, "O sistema se recuperou do período de inatividade....", DCMessagePosition.CENTER);
            DCUtils.MostraMensagem(null, "O sistema se recuperou do período de inatividade....", DCMessagePosition.CENTER);
            // Exact type comparison, so a subclass of the sync activity does not match and takes
            // the full rebuild path below.
            if(this.GetType() == typeof(sincronizacao.SincronizacaoEnviarBaseDadosActivity))
            {
                Log("Levando para a tela de splash");
                MataInicializaApp();
                // Finish, the flag and the return together leave the activity without rebuilding
                // any context for this screen.
                Finish();
                fechandoActivity = true; 
                return;
            }
            // The new context must exist before ContextoLogin below, because the login writes the
            // user and the unit settings into it.
            var path = SetupBanco("RenasceDosMortos()");
            contexto = new MobileContext(path, Cultura);
            contexto.setFileSystem(FileSystem.Current);
            // The user comes from the local database rather than from a login screen;
            // ContextoLogin handles a failed login by returning false, and that result is not
            // checked here.
            ContextoLogin(contexto, UsuarioRepository.Instance.findUsuarioDaBase());
            // This path is always database.db in the PCLStorage local storage folder, whatever
            // path SetupBanco returned above.
            CRM.Regras.Application.IniciaContextoComumSmart(ContextoUtil.Instance, System.IO.Path.Combine(FileSystem.Current.LocalStorage.Path, "database.db"), Cultura, ImageUtils.Instance);
            // Points the repository's id generator at the NextIDSmart of the common context
            // started on the line above.
            ArquiteturaRepository.Instance.NextIdSmart = Contexto.NextIDSmart;
            CRM_Mobile.Domain.Contexto.AssignNewInstance();
            MataInicializaApp();
            fechandoActivity = true;
        }

        /// <summary>
        /// Loads the user's branch and stores its id and local id in the context; when no branch
        /// comes back (Item1 is null), the previous ids stay. Errors are reported through
        /// EnviaInsights and shown as a message, not rethrown, so callers cannot tell that it
        /// failed.
        /// </summary>
        public async Task ContextoFilialAsync(MobileContext contexto, Usuario usuario)
        {
            try
            {
                var filiais = await contexto.GetFilialAsync(usuario);
                Filial filial = filiais.Item1;

                if (filial != null)
                {
                    contexto.setIdFilial(filial.idFilial);
                    contexto.setIdLocalFilial(filial.idLocal);
                }

                // Services start only for the main "database.db" and only when CRMService is not
                // already running. LocationService and KeepMeAlive have no check of their own; they
                // are started only together with CRMService.
                if(MobileContext.Instance != null && contexto.databasePath.EndsWith("database.db") && !DroidUtils.IsServiceRunning(typeof(CRMService)))
                {
                    Log ("INICIOU O SERVICO");
                    DroidUtils.LogCat ("INICIOU O SERVICO", "CRM_SERVICE");

                    var CRMIntent = new Intent (this, typeof(CRMService));
                    CRMIntent.SetFlags (ActivityFlags.NewTask);
                    StartService (CRMIntent); 

                    var LocationIntent = new Intent (this, typeof(LocationService));
                    LocationIntent.SetFlags (ActivityFlags.NewTask);
                    StartService (LocationIntent); 

                    StartService (new Intent (this, typeof(utils.servicos.KeepMeAlive)));
                } 


            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "ContextoFilial");
                DCUtils.MostraMensagem("", ex.Message, DCMessagePosition.CENTER);
            }
        }

        /// <summary>
        /// Applies the user to the context and loads the technician and unit settings only when
        /// SetContext succeeds. Returns SetContext's result, or false after logging if it throws.
        /// </summary>
        public bool ContextoLogin(MobileContext contexto, Usuario usuario)
        {
            try
            {
                var result = contexto.SetContext(usuario, false);

                if (result)
                {
                    ContextoTecnicoProdutor(contexto);
                }

                return result;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "ContextoLogin");
                Log("CATCH| ContextoLogin()");
                Log(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Six independent try blocks, so a failure loading one setting still lets the others load.
        /// Each catch logs a numbered tag (1 to 6) that identifies which block failed and shows the
        /// exception message.
        /// </summary>
        public void ContextoTecnicoProdutor(MobileContext contexto)
        {
            try
            {
                var produtorIsTecnico = DCParametro.getParameterValue("VERIFICA_TECNICODOPRODUTOR", contexto.getIdFilial());
                // null, "" or "0" turn the flag off; any other value, such as "1", turns it on.
                if (produtorIsTecnico == null || produtorIsTecnico.Equals("") || produtorIsTecnico.Equals("0"))
                    contexto.setIsProdutorDoTecnico(false);
                else
                    contexto.setIsProdutorDoTecnico(true);
            }
            catch (Exception ex)
            {
                Log("CATCH| ContextoTecnicoProdutor() 1");
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.CENTER);
            }

            try
            {
                // The AREA configuration takes precedence. Only when it is empty does the code
                // fall back to the branch parameter AREA, using its description as the label.
                // Example: configuration unset and parameter "3" give unit id 3.
                var areaId = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;
                if (string.IsNullOrEmpty(areaId))
                {
                    if (!string.IsNullOrEmpty(DCParametro.getParameterValue("AREA", contexto.getIdFilial())))
                    {
                        // A non-numeric parameter value makes Convert.ToInt32 throw, and block 2
                        // catches it, leaving the area unit unset.
                        contexto.setUnidadeDeMedidaArea(Convert.ToInt32(DCParametro.getParameterValue("AREA", contexto.getIdFilial())), DCParametro.getParameterDescricao("AREA", contexto.getIdFilial()));
                    }
                }
                else
                {
                    // The configuration value must be numeric; otherwise Convert.ToInt64 throws
                    // and block 2 catches it. If no unit with that id exists, the area unit is
                    // left unchanged.
                    var unidade = UnidadeDeMedidaRepository.Instance.Get(Convert.ToInt64(areaId));

                    if (unidade != null)
                    {
                        contexto.setUnidadeDeMedidaArea(Convert.ToInt32(unidade.idUnidadeDeMedida), unidade.sigla);
                    }
                }
            }
            catch (Exception ex)
            {
                Log("CATCH| ContextoTecnicoProdutor() 2");
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.CENTER);
            }

            try
            {

                // There is no empty check here. A missing configuration gives a null value, which
                // Convert.ToInt64 turns into 0, so unit 0 is looked up; an empty string throws
                // instead and block 3 catches it.
                var unidade = UnidadeDeMedidaRepository.Instance.Get(Convert.ToInt64(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.PRODUTIVIDADE)?.valor));

                if (unidade != null)
                {
                    contexto.setUnidadeDeMedidaProdutividade(Convert.ToInt32(unidade.idUnidadeDeMedida), unidade.sigla);
                }
            }
            catch (Exception ex)
            {
                Log("CATCH| ContextoTecnicoProdutor() 3");
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.CENTER);
            }

            try
            {
                var semeaduraId = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.SEMEADURA)?.valor;
                // Skipped when the seeding configuration is unset; the two blocks below follow the
                // same lookup pattern for seeding area and spacing.
                if (!semeaduraId.IsNullOrEmpty())
                {
                    var unidade = UnidadeDeMedidaRepository.Instance.Get(Convert.ToInt64(semeaduraId));

                    if (unidade != null)
                    {
                        contexto.setUnidadeDeMedidaSemeadura(Convert.ToInt32(unidade.idUnidadeDeMedida), unidade.sigla);
                    }
                }
            }
            catch (Exception ex)
            {
                Log("CATCH| ContextoTecnicoProdutor() 4");
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.CENTER);
            }

            try
            {
                var semeaduraAreaId = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.SEMEADURAAREA)?.valor;
                if (!semeaduraAreaId.IsNullOrEmpty())
                {
                    var unidade = UnidadeDeMedidaRepository.Instance.Get(Convert.ToInt64(semeaduraAreaId));

                    if (unidade != null)
                    {
                        contexto.setUnidadeDeMedidaSemeaduraArea(Convert.ToInt32(unidade.idUnidadeDeMedida), unidade.sigla);
                    }
                }
            }
            catch (Exception ex)
            {
                Log("CATCH| ContextoTecnicoProdutor() 5");
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.CENTER);
            }

            try
            {
                var espaceamentoId = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.ESPACAMENTO)?.valor;
                if (!espaceamentoId.IsNullOrEmpty())
                {
                    var unidade = UnidadeDeMedidaRepository.Instance.Get(Convert.ToInt64(espaceamentoId));
                    if (unidade != null)
                    {
                        contexto.setUnidadeDeMedidaEspacamento(Convert.ToInt32(unidade.idUnidadeDeMedida), unidade.sigla);
                    }
                }
            }
            catch (Exception ex)
            {
                Log("CATCH| ContextoTecnicoProdutor() 6");
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.CENTER);
            }
        }

        /// <summary>
        /// Removes every non-digit character; for example, "123.456.789-09" becomes "12345678909".
        /// A null or empty input returns an empty string.
        /// </summary>
        protected static string RetornaApenasNumeros(string CPFouCNPJ)
        {
            if (string.IsNullOrEmpty(CPFouCNPJ))
            {
                return string.Empty;
            }

            return Regex.Replace(CPFouCNPJ, "[^0-9]*", "");
        }
        /// <summary>
        /// The "CPF" tag tells getCPF to strip the mask back to digits. Each call adds another
        /// handler subscription, so unmaskCPF is what removes it.
        /// </summary>
        protected void maskCPF(EditText et)
        {
            et.Tag = "CPF";
            et.InputType = Android.Text.InputTypes.ClassNumber;
            et.TextChanged += CPF_TextChanged;
        }

        /// <summary>
        /// Undoes maskCPF: clears the tag, allows text input and detaches the handler.
        /// </summary>
        protected void unmaskCPF(EditText et)
        {
            et.Tag = null;
            et.InputType = Android.Text.InputTypes.ClassText;
            et.TextChanged -= CPF_TextChanged;
        }

        /// <summary>
        /// Reformats the whole field text on every change according to the getAtivaRuc mode. Any
        /// mode other than "0", "1" or "2" leaves savestr empty, which clears the field. The
        /// handler detaches itself before assigning Text, because that assignment raises
        /// TextChanged again and would recurse. It then puts the cursor at the end and reattaches.
        /// ToUpper matters for the letters allowed in modes "1" and "2".
        /// </summary>
        protected void CPF_TextChanged(object sender, TextChangedEventArgs e)
        {
            var edtcpf = e.Text.ToString();
            var savestr = "";
            var i = 0;
            string ativaRUC = MobileContext.Instance.getAtivaRuc();

            // Mode "1" removes existing dashes and, once there are more than five characters,
            // inserts one before the last; for example, "1234567" becomes "123456-7". Five or
            // fewer characters stay without a dash.
            if (ativaRUC.Equals("1"))
            {
                edtcpf = edtcpf.Replace("-", "");
                savestr = edtcpf;

                if (edtcpf.Length > 5)
                {
                    savestr = edtcpf.ToString().Substring(0, edtcpf.ToString().Length - 1) + "-" + edtcpf.ToString().Substring(edtcpf.ToString().Length - 1);
                }
            }

            // Mode "0" keeps only digits and walks the mask, where '#' takes the next digit.
            // Literal characters are emitted only while digits remain, so no trailing separator
            // appears. For a mask like "###.###", input "1234" gives "123.4", and input "123"
            // gives "123" rather than "123.".
            if (ativaRUC.Equals("0"))
            {
                edtcpf = RetornaApenasNumeros(edtcpf);

                foreach (char c in MASCARA_CPF.ToCharArray())
                {
                    if (c != '#')
                    {
                        if (i < edtcpf.Length)
                        {
                            savestr += c;
                        }
                    }
                    else
                    {
                        try
                        {
                            // When digits run out at a '#', the index throws and the loop stops;
                            // this is what ends the mask early.
                            savestr += edtcpf[i];
                        }
                        catch (Exception)
                        {
                            break;
                        }
                        i++;
                    }
                }
            }

            // Mode "2" only removes spaces and keeps letters and other characters as typed.
            if (ativaRUC.Equals("2"))
            {
                if (edtcpf != string.Empty && Regex.IsMatch(edtcpf, "[ ]"))
                {
                    edtcpf = Regex.Replace(edtcpf, "[ ]", "");
                }

                savestr = edtcpf;
            }

            ((EditText)sender).TextChanged -= CPF_TextChanged;
            ((EditText)sender).Text = savestr.ToUpper();
            ((EditText)sender).SetSelection(savestr.Length);
            ((EditText)sender).TextChanged += CPF_TextChanged;
        }

        /// <summary>
        /// Modes "2" and "1" first unmask, which clears any earlier handler and tag. They reattach
        /// the handler, so setting Text formats the value at once, and then set the tag last,
        /// because unmask had cleared it. Other modes mask only values made purely of digits. A
        /// value that is already formatted or contains letters is unmasked, which leaves Tag null
        /// and the text stored as given.
        /// </summary>
        protected void setCPF(EditText et, string CPF)
        {
            string ativaRUC = MobileContext.Instance.getAtivaRuc();

            if (ativaRUC.Equals("2"))
            {
                unmaskCPF(et);
                et.TextChanged += CPF_TextChanged;
                et.Text = CPF;
                et.Tag = "RFC";
            }
            else if (ativaRUC.Equals("1"))
            {
                unmaskCPF(et);
                et.TextChanged += CPF_TextChanged;
                et.Text = CPF;
                et.Tag = "RUC";
            }
            else
            {
                et.Tag = "CPF";

                if (CPF == null || CPF == "")
                {
                    maskCPF(et);
                    return;
                }

                // Removes letters and then non-word characters. If nothing changed, CPF held only
                // digits or underscores; for example, "12345678909" is masked while
                // "123.456.789-09" is not.
                var strOnlyNumeric = Regex.Replace(CPF, "[a-z]", "", RegexOptions.IgnoreCase);
                strOnlyNumeric = Regex.Replace(strOnlyNumeric, @"\W", "");

                if (CPF.Equals(strOnlyNumeric))
                    maskCPF(et);
                else
                    unmaskCPF(et);

                et.Text = CPF;
            }
        }

        /// <summary>
        /// Returns the value without formatting, according to the tag. "CPF" keeps digits only, and
        /// "RUC" removes dashes, so "123456-7" becomes "1234567". "RFC" or a null tag returns the
        /// text as typed.
        /// </summary>
        public static string getCPF(EditText et)
        {
            string CPFouRUC = et.Text;

            if (et.Tag != null && et.Tag.ToString().Equals("CPF"))
            {
                CPFouRUC = RetornaApenasNumeros(CPFouRUC);
            }
            if (et.Tag != null && et.Tag.ToString().Equals("RUC"))
            {
                CPFouRUC = CPFouRUC.Replace("-", "");
            }
            return CPFouRUC;
        }

        /// <summary>
        /// Same contract as maskCPF, with the "CNPJ" tag read by getCNPJ.
        /// </summary>
        protected void maskCNPJ(EditText et)
        {
            et.Tag = "CNPJ";
            et.InputType = Android.Text.InputTypes.ClassNumber;
            et.TextChanged += CNPJ_TextChanged;
        }

        protected void unmaskCNPJ(EditText et)
        {
            et.Tag = null;
            et.InputType = Android.Text.InputTypes.ClassText;
            et.TextChanged -= CNPJ_TextChanged;
        }

        /// <summary>
        /// Same per-mode formatting as CPF_TextChanged, including the self-detach before assigning
        /// Text. It uses MASCARA_CNPJ and checks the modes in the order "2", "1", "0"; any other
        /// mode clears the field.
        /// </summary>
        protected void CNPJ_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txtcnpj = e.Text.ToString();
            var savestr = "";
            string ativaRUC = MobileContext.Instance.getAtivaRuc();

            if (ativaRUC.Equals("2"))
            {
                if (txtcnpj != string.Empty && Regex.IsMatch(txtcnpj, "[ ]"))
                {
                    txtcnpj = Regex.Replace(txtcnpj, "[ ]", "");
                }

                savestr = txtcnpj;
            }
            else if(ativaRUC.Equals("1"))
            {
                txtcnpj = txtcnpj.Replace("-", "");
                savestr = txtcnpj;

                if (txtcnpj.Length > 5)
                {
                    savestr = txtcnpj.ToString().Substring(0, txtcnpj.ToString().Length - 1) + "-" + txtcnpj.ToString().Substring(txtcnpj.ToString().Length - 1);
                }
            }
            else if(ativaRUC.Equals("0"))
            {
                txtcnpj = RetornaApenasNumeros(txtcnpj);
                var i = 0;

                foreach (char c in MASCARA_CNPJ.ToCharArray())
                {
                    if (c != '#')
                    {
                        if (txtcnpj.Length > i)
                        {
                            savestr += c;
                        }
                    }
                    else
                    {
                        try
                        {
                            // As with CPF, running out of digits at a '#' throws here and ends the
                            // mask walk.
                            savestr += txtcnpj[i];
                        }
                        catch (Exception)
                        {
                            break;
                        }
                        i++;
                    }
                }
            }

            ((EditText)sender).TextChanged -= CNPJ_TextChanged;
            ((EditText)sender).Text = savestr.ToUpper();
            ((EditText)sender).SetSelection(savestr.Length);
            ((EditText)sender).TextChanged += CNPJ_TextChanged;
        }

        /// <summary>
        /// Mirrors setCPF for CNPJ fields. In mode "0", a value made purely of digits gets the
        /// mask, and a preformatted one is left unmasked with a null tag.
        /// </summary>
        protected void setCNPJ(EditText et, string CNPJ)
        {
            string ativaRUC = MobileContext.Instance.getAtivaRuc();

            if (ativaRUC.Equals("2"))
            {
                unmaskCNPJ(et);
                et.TextChanged += CNPJ_TextChanged;
                et.Text = CNPJ;
                et.Tag = "RFC";
            }
            else if (ativaRUC.Equals("1"))
            {
                unmaskCNPJ(et);
                et.TextChanged += CNPJ_TextChanged;
                et.Text = CNPJ;
                et.Tag = "RUC";
            }
            else
            {
                et.Tag = "CNPJ";

                if (CNPJ == null || CNPJ == "")
                {
                    maskCNPJ(et);
                    return;
                }

                var strOnlyNumeric = Regex.Replace(CNPJ, "[a-z]", "", RegexOptions.IgnoreCase);
                strOnlyNumeric = Regex.Replace(strOnlyNumeric, @"\W", "");

                if (CNPJ.Equals(strOnlyNumeric))
                    maskCNPJ(et);
                else
                    unmaskCNPJ(et);

                et.Text = CNPJ;
            }
        }

        /// <summary>
        /// Tag "CNPJ" yields digits only, "RUC" removes dashes, and anything else returns the raw
        /// text.
        /// </summary>
        public static string getCNPJ(EditText et)
        {
            string CNPJ = et.Text;

            if (et.Tag != null && et.Tag.ToString().Equals("CNPJ"))
            {
                CNPJ = RetornaApenasNumeros(CNPJ);
            }
            if (et.Tag != null && et.Tag.ToString().Equals("RUC"))
            {
                CNPJ = CNPJ.Replace("-", "");
            }
            return CNPJ;
        }

        /// <summary>
        /// Looks up a string resource by its name. GetIdentifier returns 0 for an unknown name, and
        /// GetString(0) then throws, so the catch returns the name itself.
        /// </summary>
        string GetStringResourceByName(string aString)
        {
            try
            {
                return GetString(Resources.GetIdentifier(aString, "string", PackageName));
            }
            catch
            {
                return aString;
            }
        }

        /// <summary>
        /// True only when the configuration exists and its value is exactly "1"; a missing
        /// configuration counts as false.
        /// </summary>
        public bool IsExibirAlertaAgenda_AtendimentoEOportunidade
        {
            get
            {
                var config = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AGENDA_HABILITARMENSAGEMNOVAAGENDA);
                return config != null && "1".Equals(config.valor);
            }
        }

        /// <summary>
        /// Reuses today's Atendimento for the flow's partner and local, or creates and saves a new
        /// one. The local id comes from the argument first, then the flow's property, then its
        /// real-estate link. The returned object is either the loaded record or the newly saved
        /// one.
        /// </summary>
        public async Task<Atendimento> SalvarAtendimentoViaFluxo(FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento, long? idLocal = null, bool CarregaDependeciasAtendimento = true)
        {
            AtendimentoBO AtendimentoBO = new AtendimentoBO();
            Atendimento Atendimento = new Atendimento();

            long? IDLocal = idLocal;
            IDLocal = IDLocal ?? FluxoDeAtividadeAcompanhamento.PropriedadeEntidade?.IDLocal;
            IDLocal = IDLocal ?? FluxoDeAtividadeAcompanhamento.Vinculoimobiliario?.idlocal;

            // Matches on the current date from Contexto, so an Atendimento from an earlier day is
            // never reused.
            long? IDAtendimento = AtendimentoProdutorRepository.Instance.findIDAtendimento("", FluxoDeAtividadeAcompanhamento.IDParceiro, Contexto.Instance.DataHoraAtual.Date, null, IDLocal);

            Local local = null;
           
            if (IDLocal != null)
            {
                // Loaded only to copy its address into a new Atendimento; the local stays null
                // when no local id was found.
                local = await new LocalBO().GetAsync(IDLocal.Value);
            }

            if (IDAtendimento != null)
            {
                Atendimento = await AtendimentoBO.GetAsync(IDAtendimento.Value,CarregaDependeciasAtendimento);
            }
            else
            {
                Atendimento = new Atendimento();
                Atendimento.descricao = "Atendimento via Fluxo De Atividade";
                Atendimento.IDParceiro = FluxoDeAtividadeAcompanhamento.IDParceiro;
                Atendimento.IDFilial = Contexto.Instance.IDFilial;
                Atendimento.idUsuario = Contexto.Instance.IDUsuario;
                Atendimento.IDLocal = IDLocal;
                Atendimento.Endereco = local?.Endereco;
                Atendimento.DataInicio = Contexto.Instance.DataHoraAtual.Date;
                // Start time formatted as hours and minutes with two digits each; for example,
                // 9:05 becomes "09:05".
                Atendimento.horaInicio = Contexto.Instance.DataHoraAtual.Hour.ToString("00") + ":" + Contexto.Instance.DataHoraAtual.Minute.ToString("00");
                Atendimento.Datacadastro = Contexto.Instance.DataHoraAtual.Date;
                Atendimento.IDTipoDeAtendimento = null;

                // When the default attendance type is configured, it must be numeric for
                // Convert.ToInt64; when it is unset, the type stays null.
                var IDTipoDeAtendimento = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.ATENDIMENTO_TIPODEATENDIMENTOPADRAO)?.valor;
               
                if (!string.IsNullOrEmpty(IDTipoDeAtendimento))
                {
                    Atendimento.IDTipoDeAtendimento = Convert.ToInt64(IDTipoDeAtendimento);
                }

                await AtendimentoBO.SalvarAntigoAsync(Atendimento);
            }

            return Atendimento;
        }
        /// <summary>
        /// Finds pending agendas for "att_atendimento" and this Atendimento's partner, points each
        /// one's key at this Atendimento, and saves it. The Atendimento's otherdata.parceiro must
        /// be loaded, because its id is read; an empty list saves nothing.
        /// </summary>
        public async Task VinculaAtendimentoAAgendaPendente(Atendimento Atendimento)
        {

            AgendaBO AgendaBO = new AgendaBO();
            List<Agenda> agendas = await AgendaBO.GetPendentesPelaAtividadePorParceiroAsync("att_atendimento", Atendimento.id, Atendimento.otherdata.parceiro.id);

            foreach (var Agenda in agendas)
            {
                Agenda.chave = "att_atendimento";
                Agenda.IDChave = Atendimento.id;
                await AgendaBO.SalvarAsync(Agenda);
            }
        }

        /// <summary>
        /// An id of -1 means the flow id is unknown. The flow is then found through the activity's
        /// table, key and key id, and loaded without dependencies. Returns null when no link
        /// exists; a known id loads the flow with dependencies.
        /// </summary>
        public FluxoDeAtividadeAcompanhamento RecuperaFluxoDeAtividadeAcompanhamento(long IDFluxoDeAtividadeAcompanhamento, FluxoDeAtividadeAcompanhamentoAtividade Atividade)
        {
            FluxoDeAtividadeAcompanhamentoBO FluxoDeAtividadeAcompanhamentoBO = new FluxoDeAtividadeAcompanhamentoBO();
            FluxoDeAtividadeAcompanhamentoAtividadeBO FluxoDeAtividadeAcompanhamentoAtividadeBO = new FluxoDeAtividadeAcompanhamentoAtividadeBO();

            if (IDFluxoDeAtividadeAcompanhamento != -1)
            {
                return FluxoDeAtividadeAcompanhamentoBO.Get(IDFluxoDeAtividadeAcompanhamento, true);
            }
            else
            {
                ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem vinculo = FluxoDeAtividadeAcompanhamentoAtividadeBO
                    .GetVinculoPorAtividade(Atividade.Tabela, Atividade.Chave, Atividade.IDChave);

                if (vinculo != null)
                {
                    return FluxoDeAtividadeAcompanhamentoBO.Get(vinculo.IDFluxoDeAtividadeAcompanhamento.Value, false);
                }
            }
            return null;
        }
        /// <summary>
        /// Async form of the method above. CarregaDependencias applies only when the id is known;
        /// the link path always loads without dependencies.
        /// </summary>
        public async Task<FluxoDeAtividadeAcompanhamento> RecuperaFluxoDeAtividadeAcompanhamentoAsync(long IDFluxoDeAtividadeAcompanhamento, FluxoDeAtividadeAcompanhamentoAtividade Atividade, bool CarregaDependencias = true)
        {
            FluxoDeAtividadeAcompanhamentoBO FluxoDeAtividadeAcompanhamentoBO = new FluxoDeAtividadeAcompanhamentoBO();
            FluxoDeAtividadeAcompanhamentoAtividadeBO FluxoDeAtividadeAcompanhamentoAtividadeBO = new FluxoDeAtividadeAcompanhamentoAtividadeBO();

            if (IDFluxoDeAtividadeAcompanhamento != -1)
            {
                return await FluxoDeAtividadeAcompanhamentoBO.GetAsync(IDFluxoDeAtividadeAcompanhamento, CarregaDependencias);
            }
            else
            {
                ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem vinculo = await FluxoDeAtividadeAcompanhamentoAtividadeBO
                    .GetVinculoPorAtividadeAsync(Atividade.Tabela, Atividade.Chave, Atividade.IDChave);

                if (vinculo != null)
                {
                    return await FluxoDeAtividadeAcompanhamentoBO.GetAsync(vinculo.IDFluxoDeAtividadeAcompanhamento.Value,false);
                }
            }
            return null;
        }

        public Intent GetIntentPDF(string filePath)
        {
            var file = new Java.IO.File(filePath);
            Android.Net.Uri apkURI = null;

            if ((int)Android.OS.Build.VERSION.SdkInt <= 19)
            {
                apkURI = Android.Net.Uri.FromFile(file);
            }
            else
            {
            apkURI = FileProvider.GetUriForFile(Android.App.Application.Context,
                Android.App.Application.Context.PackageName + ".provider", file);
            }

            Intent intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(apkURI, "application/pdf");
            // Lets the receiving viewer read the content URI; SetFlags replaces any flags set
            // earlier on the intent.
            intent.SetFlags(ActivityFlags.GrantReadUriPermission);
            return intent;
        }

        /// <summary>
        /// Scales by the screen density and truncates; for example, 16 dp at density 2.0 gives 32
        /// px.
        /// </summary>
        public static int Convert_dp2px(int dp)
        {
            return (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, dp, Android.App.Application.Context.Resources.DisplayMetrics);
        }
        /// <summary>
        /// Divides by the density and truncates; for example, 33 px at density 2.0 gives 16 dp.
        /// </summary>
        public static int Convert_px2dp(int px)
        {
            return (int)(px / Android.App.Application.Context.Resources.DisplayMetrics.Density);
        }
    }
}
