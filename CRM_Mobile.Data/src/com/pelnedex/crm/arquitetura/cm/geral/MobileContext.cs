using com.pelnedex.crm.domain.unidadedemedida;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao;
using com.pelnedex.crm.arquitetura.repository.arquitetura;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.filial;
using com.pelnedex.crm.arquitetura.repository.unidadedemedida;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.filial;
using com.pelnedex.crm.domain.propertiestag;
using com.pelnedex.crm.domain.usuario;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// Session state for the logged-in user, kept as a single shared instance. It holds the chosen
    /// branch, role flags, units of measure, number culture and configuration-driven labels.
    /// </summary>
    public class MobileContext
    {
        /// <summary>
        /// Shared repository instances captured once for the type and used by every MobileContext
        /// object.
        /// </summary>
        static UsuarioRepository usuarioDAO = UsuarioRepository.Instance;
        static ArquiteturaRepository arquiteturaDAO = ArquiteturaRepository.Instance;
        static ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        static FilialRepository filialDAO = FilialRepository.Instance;
        static FilialRegiaoRepository filialRegiaoDAO = FilialRegiaoRepository.Instance;


        private static MobileContext _Instance = null;
        /// <summary>
        /// Creates an instance with the parameterless constructor when none exists. That path never
        /// calls setRegionalSettings, so culture stays null and getNumberFormat and
        /// getDateTimeFormat throw until the path-taking constructor has run.
        /// </summary>
        public static MobileContext Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new MobileContext();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Ids start at -1 and mean "not set" until SetContext or a setter assigns a real value.
        /// </summary>
        private long idUsuario { get; set; } = -1;
        private string usuarioLogin { get; set; } = "";
        private string usuarioNome { get; set; } = "";
        private string usuarioSenha { get; set; } = "";
        private string usuarioEmail { get; set; } = "";
        private string userLocale = "pt-BR";
        private long idGrupoEmpresarial { get; set; } = -1;
        private string grupoEmpresarialDescricao { get; set; } = "";
        private Int64 idEmpresa { get; set; } = -1;
        private string empresaNome { get; set; } = "";
        private Int64 idFilial { get; set; } = -1;
        private string filialDescricao { get; set; } = "";
        private long idPerfilAcessoWeb = -1;
        private long idLocalFilial { get; set; } = -1;
        private Int64 idParceiro { get; set; } = -1;
        private Int64 idRepresentante { get; set; } = -1;
        private Int64 idAgente { get; set; } = -1;
        private string tecnicoAgronomoNome { get; set; } = "";
        private List<Int64> idsRegiaoTRR { get; set; } = new List<Int64>();
        private UnidadeDeMedida unidadeDeMedidaProdutividade = new UnidadeDeMedida();
        private UnidadeDeMedida unidadeDeMedidaArea = new UnidadeDeMedida();
        private UnidadeDeMedida unidadeDeMedidaSemeadura = new UnidadeDeMedida();
        private UnidadeDeMedida unidadeDeMedidaSemeaduraArea = new UnidadeDeMedida();
        private UnidadeDeMedida unidadeDeMedidaEspacamento = new UnidadeDeMedida();
        private string databasePassword { get; set; } = "";
        private string databaseUser { get; set; } = "";
        private decimal inicioDominio { get; set; } = -1;
        private decimal finalDominio { get; set; } = -1;
        private string nomenclaturaFilial { get; set; } = String.Empty;
        private string nomenclaturaFiliais { get; set; } = String.Empty;
        private string nomenclaturaProdutor { get; set; } = String.Empty;
        private string nomenclaturaProdutores { get; set; } = String.Empty;
        private string nomenclaturaProdutorAT { get; set; } = String.Empty;
        private string nomenclaturaProdutoresAT { get; set; } = String.Empty;
        private string nomenclaturaArea { get; set; } = String.Empty;
        private string configMonetariaMoeda { get; set; } = String.Empty;
        private string configMonetariaCasasDecimais { get; set; } = String.Empty;
        private string configMonetariaMoedaViagem { get; set; } = String.Empty;
        private string configMonetariaCasasDecimaisViagem { get; set; } = String.Empty;
        private string configMonetariaCasasDecimaisDespesaQuantidadeViagem { get; set; } = String.Empty;
        private string configMonetariaMoedaPedido { get; set; } = String.Empty;
        private string configMonetariaCasasDecimaisPedido { get; set; } = String.Empty;
        private string configMonetariaMoedaCampanhaSimulacaoTroca { get; set; } = String.Empty;
        private string configMonetariaCasasDecimaisCampanhaSimulacaoTroca { get; set; } = String.Empty;
        private CultureInfo culture;

        public MobileContext()
        {

        }

        /// <summary>
        /// After this, the next Instance access builds a fresh object with every id at -1 and every
        /// flag false.
        /// </summary>
        public static void DestroyContext()
        {
            _Instance = null;
        }

        public string databasePath { get; set; }

        /// <summary>
        /// Set true only when SetContext finds a branch for the user.
        /// </summary>
        private bool usuarioDoPocket { get; set; } = false;

        public string getUserLocale()
        {
            return userLocale;
        }

        public void setUserLocale(string value)
        {
            this.userLocale = value;
        }

        public long getIdGrupoEmpresarial()
        {
            return idGrupoEmpresarial;
        }
        public void setIdGrupoEmpresarial(long newIdGrupoEmpresarial)
        {
            this.idGrupoEmpresarial = newIdGrupoEmpresarial;
        }
        public string getGrupoEmpresarialDescricao()
        {
            return this.grupoEmpresarialDescricao;
        }
        public void setGrupoEmpresarialDescricao(string newGrupoEmpresarialDescricao)
        {
            this.grupoEmpresarialDescricao = newGrupoEmpresarialDescricao;
        }

        public long getIdEmpresa()
        {
            return this.idEmpresa;
        }
        public void setIdEmpresa(long newIdEmpresa)
        {
            this.idEmpresa = newIdEmpresa;
        }
        public string getEmpresaNome()
        {
            return empresaNome;
        }
        public void setEmpresaNome(string newEmpresaNome)
        {
            empresaNome = newEmpresaNome;
        }
        /// <summary>
        /// Reads the branch from the repository on every call; nothing is cached.
        /// </summary>
        public Filial getFilial()
        {
            return filialDAO.GetPorID(idFilial);
        }
        public long getIdFilial()
        {
            return idFilial;
        }
        public void setIdFilial(long newIdFilial)
        {
            idFilial = newIdFilial;
        }

        public string getFilialDescricao()
        {
            return filialDescricao;
        }

        public void setFilialDescricao(string newFilialDescricao)
        {
            filialDescricao = newFilialDescricao;
        }

        public void setIdPerfilAcessoWeb(long newIDPerfilAcessoWeb)
        {
            this.idPerfilAcessoWeb = newIDPerfilAcessoWeb;
        }

        public long getIdPerfilAcessoWeb()
        {
            return idPerfilAcessoWeb;
        }
        public long getIdLocalFilial()
        {
            return idLocalFilial;
        }
        public void setIdLocalFilial(long newIdLocalFilial)
        {
            idLocalFilial = newIdLocalFilial;
        }
        /// <summary>
        /// Returns the stored list itself, so a caller changing it changes the context's list.
        /// </summary>
        public List<Int64> getIdsRegiaoTRR()
        {
            return this.idsRegiaoTRR;
        }
        public void setIdsRegiaoTRR(List<Int64> newIdsRegiaoTRR)
        {
            this.idsRegiaoTRR = newIdsRegiaoTRR;
        }

        public CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao.FilialRegiaoRepository getFilialRegiaoDAO()
        {
            return filialRegiaoDAO;
        }
        private bool isSupervisor { get; set; } = false;
        private bool isProdutorDoTecnico { get; set; } = false;
        private object rowPropriedade { get; set; }
        private object rowSafra { get; set; }
        private object rowFilial { get; set; }
        private decimal dbid { get; set; }
        public decimal getDbid()
        {
            return this.dbid;
        }
        public void setDbid(decimal valor)
        {
            this.dbid = valor;
        }
        private string perfilAcesso { get; set; }
        private com.pelnedex.crm.domain.propertiestag.PropertiesTag listProperties { get; set; }
        private PCLStorage.IFileSystem iFileSystem { get; set; }
        private bool isVendedor { get; set; } = false;
        private bool isTecnicoAgronomo { get; set; } = false;

        public void setFileSystem(PCLStorage.IFileSystem iFileSystem)
        {
            this.iFileSystem = iFileSystem;
        }
        public PCLStorage.IFileSystem getFileSystem()
        {
            return this.iFileSystem;
        }
        public bool reiniciarAplicacao { get; set; } = false;

        /// <summary>
        /// Makes itself the shared Instance as its first step, so Instance returns this object even
        /// if the later steps fail. Any exception is swallowed, which can leave culture null.
        /// </summary>
        public MobileContext(string databasePath, string Cultura = "pt-BR")
        {
            try
            {
                DCConsoleLog.Log("#Contexto| contexto sendo montado 2");
                this.databasePath = databasePath;
                MobileContext._Instance = this;
                this.reiniciarAplicacao = false;
                // The Cultura argument is overwritten here by the TRDZ_MOBILE setting, or "pt-BR"
                // when that is missing; the value passed in is not used.
                Cultura = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.TRDZ_MOBILE, null)?.valor ?? "pt-BR";
                setUserLocale(Cultura);
                setRegionalSettings();

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Loads the properties tag by dbid on first use. A null result is not kept, so the lookup
        /// is repeated on every call until one is found. Returns "CM" when there is no tag.
        /// </summary>
        public string getModulo()
        {
            if (listProperties == null)
            {
                listProperties = arquiteturaDAO.findPropertiesTag(MobileContext.Instance.getDbid());
            }
            if (listProperties != null)
            {
                return listProperties.modulo;
            }
            return "CM";
        }

        /// <summary>
        /// Picks the branch the session starts on. The order is: last branch stored for mobile,
        /// then last branch stored in general, then the lowest idFilial. Example with branch ids 7,
        /// 3, 5 in list order and nothing stored: 3 is chosen.
        /// </summary>
        public async Task<System.Tuple<Filial, List<Filial>>> GetFilialAsync(Usuario usuario)
        {
            Filial filial = null;
            List<Filial> filiais = await usuarioDAO.findFiliaisDoUsuarioAsync(usuario.idUsuario);
            // A null list is fetched one more time before giving up. An empty list is not retried
            // and leads to a null branch.
            if (filiais == null)
            {
                filiais = await usuarioDAO.findFiliaisDoUsuarioAsync(usuario.idUsuario);
            }

            if (filiais == null)
            {
                throw new Exception("Filiais não encontradas.");
            }
            Configuracao filialPadraoParam = await configuracaoDAO.GetConfiguracaoAsync(DCConfiguracao.ID_ULTIMA_FILIAL_USUARIO_MOVEL, usuario.idUsuario);
            if (filialPadraoParam == null)
                filialPadraoParam = await configuracaoDAO.GetConfiguracaoAsync(DCConfiguracao.ID_ULTIMA_FILIAL_USUARIO, usuario.idUsuario);
            decimal? primeiraFilial;
            if (filialPadraoParam == null)
            {
                primeiraFilial = filiais
                .OrderBy(s => s.idFilial)
                .Select(s => s.idFilial)
                .FirstOrDefault();
            }
            else
            {
                // A stored value that is not numeric makes Convert.ToDecimal throw, and the
                // exception reaches the caller.
                primeiraFilial = Convert.ToDecimal(filialPadraoParam.valor);
            }
            filial = filiais.Where(s => s.idFilial == primeiraFilial).FirstOrDefault();

            // Runs only when a stored id was found but is not among the user's branches. Example:
            // mobile value 9 is absent, general value 5 is present, so 5 is chosen.
            if (filialPadraoParam != null && filial == null)
            {
                filialPadraoParam = await configuracaoDAO.GetConfiguracaoAsync(DCConfiguracao.ID_ULTIMA_FILIAL_USUARIO, usuario.idUsuario);
                if (filialPadraoParam == null)
                {
                    // This fallback takes the first branch in list order, not the lowest id as
                    // when nothing is stored. With ids 7, 3, 5 and both stored values missing from
                    // the list, 7 is chosen.
                    filial = filiais.FirstOrDefault();
                }
                else
                {
                    primeiraFilial = Convert.ToDecimal(filialPadraoParam.valor);
                    filial = filiais.Where(s => s.idFilial == primeiraFilial).FirstOrDefault();
                    if (filial == null)
                    {
                        filial = filiais.FirstOrDefault();
                    }
                }
            }
            return Tuple.Create(filial, filiais);
        }

        /// <summary>
        /// Synchronous twin of GetFilialAsync with the same selection order and fallbacks; a change
        /// to one needs the same change in the other. The user's branch list is returned through
        /// filiais.
        /// </summary>
        public Filial GetFilial(Usuario usuario, out List<Filial> filiais)
        {
            filiais = usuarioDAO.findFiliaisDoUsuario(usuario.idUsuario);
            if (filiais == null)
            {
                filiais = usuarioDAO.findFiliaisDoUsuario(usuario.idUsuario);
            }

            if (filiais == null)
            {
                throw new Exception("Filiais não encontradas.");
            }

            Filial filial;
            Configuracao filialPadraoParam = configuracaoDAO.GetConfiguracao(DCConfiguracao.ID_ULTIMA_FILIAL_USUARIO_MOVEL, usuario.idUsuario);
            if (filialPadraoParam == null)
                filialPadraoParam = configuracaoDAO.GetConfiguracao(DCConfiguracao.ID_ULTIMA_FILIAL_USUARIO, usuario.idUsuario);
            decimal? primeiraFilial;
            if (filialPadraoParam == null)
            {
                primeiraFilial = filiais
                .OrderBy(s => s.idFilial)
                .Select(s => s.idFilial)
                .FirstOrDefault();
            }
            else
            {
                primeiraFilial = Convert.ToDecimal(filialPadraoParam.valor);
            }
            filial = filiais.Where(s => s.idFilial == primeiraFilial).FirstOrDefault();

            if (filialPadraoParam != null && filial == null)
            {
                filialPadraoParam = configuracaoDAO.GetConfiguracao(DCConfiguracao.ID_ULTIMA_FILIAL_USUARIO, usuario.idUsuario);
                if (filialPadraoParam == null)
                {
                    filial = filiais.FirstOrDefault();
                }
                else
                {
                    primeiraFilial = Convert.ToDecimal(filialPadraoParam.valor);
                    filial = filiais.Where(s => s.idFilial == primeiraFilial).FirstOrDefault();
                    if (filial == null)
                    {
                        filial = filiais.FirstOrDefault();
                    }
                }
            }
            return filial;
        }

        public bool ResetContext()
        {
            return SetContext(UsuarioRepository.Instance.findUsuarioDaBase());
        }

        /// <summary>
        /// Loads the user and the chosen branch into this context. Login, password, dbid and user
        /// id are written even when it returns false. Returns false when the user has no branches
        /// or none could be chosen.
        /// </summary>
        public bool SetContext(Usuario usuario, bool verificaTecnicoProd = true)
        {
            DCConsoleLog.Log("#Contexto| SetContext()");
            List<Filial> filiais;
            Filial filial = GetFilial(usuario, out filiais);
            setUsuarioLogin(usuario.login);
            setUsuarioSenha(usuario.senha);
            setDbid(usuario.dbid);
            setIdUsuario(usuario.idUsuario);

            // GetFilial throws on a null list, so filiais is never null here; the test really
            // means "at least one branch and one was chosen".
            if ((filiais != null) && (filiais.Count > 0) && (filial != null))
            {
                setIdGrupoEmpresarial(filial.idGrupoEmpresarial);
                setIdEmpresa(filial.idEmpresa);
                setIdFilial(filial.idFilial);
                setIdLocalFilial(filial.idLocal);
                setIdUsuario(usuario.idUsuario);
                setUsuarioNome(usuario.nome);
                setEmpresaNome(filial.nomeEmpresa);
                setFilialDescricao(filial.descricaoLocal);
                setIdPerfilAcessoWeb(filial.idPerfilAcessoWeb);
                setUsuarioDoPocket(true);

                // The role flags are only ever raised here, never lowered. A true value left by an
                // earlier user of the same instance stays true until DestroyContext gives a fresh
                // object.
                if (usuarioDAO.checkVendedor(usuario.idUsuario))
                {
                    setIsVendedor(true);
                }

                if (usuarioDAO.checkTecnicoAgronomo(usuario.idUsuario))
                {
                    setIsTecnicoAgronomo(true);
                }

                // VerificaTecnicoProdutor reads branch parameters through getIdFilial(), so it has
                // to run after setIdFilial above.
                if (verificaTecnicoProd)
                {
                    VerificaTecnicoProdutor();
                }

                // The region list depends on the branch just chosen and replaces any earlier list.
                setIdsRegiaoTRR(filialRegiaoDAO.GetRegioesUsuarioFilial(usuario.idUsuario, filial.idFilial));
                DCConsoleLog.Log("#Contexto| SetContext() retorna true");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Async twin of SetContext, with the same step order and the same partial writes on
        /// failure.
        /// </summary>
        public async Task<bool> SetContextAsync(Usuario usuario, bool verificaTecnicoProd = true)
        {
            DCConsoleLog.Log("#Contexto| SetContext()");
            var getFilial = await GetFilialAsync(usuario);
            List<Filial> filiais = getFilial.Item2;
            Filial filial = getFilial.Item1;
            setUsuarioLogin(usuario.login);
            setUsuarioSenha(usuario.senha);
            setDbid(usuario.dbid);
            setIdUsuario(usuario.idUsuario);

            if (filiais != null && filiais.Count > 0 && filial != null)
            {
                setIdGrupoEmpresarial(filial.idGrupoEmpresarial);
                setIdEmpresa(filial.idEmpresa);
                setIdFilial(filial.idFilial);
                setIdLocalFilial(filial.idLocal);
                setIdUsuario(usuario.idUsuario);
                setUsuarioNome(usuario.nome);
                setEmpresaNome(filial.nomeEmpresa);
                setFilialDescricao(filial.descricaoLocal);
                setIdPerfilAcessoWeb(filial.idPerfilAcessoWeb);
                setUsuarioDoPocket(true);

                if (usuarioDAO.checkVendedor(usuario.idUsuario))
                {
                    setIsVendedor(true);
                }

                if (usuarioDAO.checkTecnicoAgronomo(usuario.idUsuario))
                {
                    setIsTecnicoAgronomo(true);
                }

                if (verificaTecnicoProd)
                {
                    VerificaTecnicoProdutor();
                }

                setIdsRegiaoTRR(filialRegiaoDAO.GetRegioesUsuarioFilial(usuario.idUsuario, filial.idFilial));
                DCConsoleLog.Log("#Contexto| SetContext() retorna true");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the producer-of-technician flag and the unit-of-measure settings. Each block has
        /// its own try, so one failing setting does not stop the rest. Returns the collected error
        /// messages, or an empty string when all succeed.
        /// </summary>
        public string VerificaTecnicoProdutor()
        {
            String retorno = String.Empty;
            try
            {
                string valorConfiguracaoVerificaProdutorDoTecnico = DCParametro.getParameterValue("VERIFICA_TECNICODOPRODUTOR", getIdFilial());
                // Any parameter value other than null, empty or "0" turns the flag on; "1" gives
                // true and "0" gives false.
                if (String.IsNullOrEmpty(valorConfiguracaoVerificaProdutorDoTecnico) || valorConfiguracaoVerificaProdutorDoTecnico.Equals("") || valorConfiguracaoVerificaProdutorDoTecnico.Equals("0"))
                {
                    setIsProdutorDoTecnico(false);
                }
                else
                {
                    setIsProdutorDoTecnico(true);
                }
            }
            catch (Exception ex)
            {
                retorno = retorno + ex.Message + Environment.NewLine;
            }

            try
            {
                // A configuration value for AREA takes precedence; the branch parameter is read
                // only when that value is null or empty.
                String idUnidadeDeMedidaArea = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor.ToString();
                if (String.IsNullOrEmpty(idUnidadeDeMedidaArea))
                {
                    String idUnmArea = DCParametro.getParameterValue("AREA", getIdFilial());
                    if (!String.IsNullOrEmpty(idUnmArea))
                        setUnidadeDeMedidaArea(Convert.ToInt32(idUnmArea), DCParametro.getParameterDescricao("AREA", getIdFilial()));
                }
                else
                {
                    UnidadeDeMedida unidadeDeMedida = UnidadeDeMedidaRepository.Instance.findUnidadeDeMedida(Convert.ToInt64(idUnidadeDeMedidaArea), "HA");
                    if (unidadeDeMedida != null)
                    {
                        setUnidadeDeMedidaArea(Convert.ToInt32(unidadeDeMedida.idUnidadeDeMedida), unidadeDeMedida.sigla);
                    }
                }

            }
            catch (Exception ex)
            {
                retorno = retorno + ex.Message + Environment.NewLine;
            }

            try
            {
                // Convert.ToInt64 of null returns 0, so a missing PRODUTIVIDADE setting leads to a
                // lookup of unit id 0 rather than an exception.
                Int64 idUnidadeDeMedida = Convert.ToInt64(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.PRODUTIVIDADE)?.valor);
                UnidadeDeMedida unidadeDeMedida = UnidadeDeMedidaRepository.Instance.findUnidadeDeMedida(idUnidadeDeMedida, String.Empty);

                if (unidadeDeMedida != null)
                {
                    // Stores the configured id rather than the id of the unit returned by the
                    // lookup.
                    setUnidadeDeMedidaProdutividade(Convert.ToInt32(idUnidadeDeMedida), unidadeDeMedida?.sigla ?? String.Empty);
                }
            }
            catch (Exception ex)
            {
                retorno += ex.Message;
                retorno += "Ocorreu um erro ao buscar por configurações de unidade de medida, verifique!";
            }


            //QuantidadeDeSemente
            try
            {
                // A missing configuration yields a null string here, which Convert.ToInt64 turns
                // into 0, as above.
                String idUnidadeDeMedida = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.SEMEADURA)?.valor.ToString();
                UnidadeDeMedida unidadeDeMedida = UnidadeDeMedidaRepository.Instance.findUnidadeDeMedida(Convert.ToInt64(idUnidadeDeMedida), String.Empty);
                if (unidadeDeMedida != null)
                {
                    setUnidadeDeMedidaSemeadura(Convert.ToInt32(idUnidadeDeMedida), unidadeDeMedida.sigla);
                }
            }
            catch (Exception ex)
            {
                retorno += ex.Message;
            }

            try
            {
                String idUnidadeDeMedida = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.SEMEADURAAREA)?.valor.ToString();
                UnidadeDeMedida unidadeDeMedida = UnidadeDeMedidaRepository.Instance.findUnidadeDeMedida(Convert.ToInt64(idUnidadeDeMedida), String.Empty);
                if (unidadeDeMedida != null)
                {
                    setUnidadeDeMedidaSemeaduraArea(Convert.ToInt32(idUnidadeDeMedida), unidadeDeMedida.sigla);
                }
            }
            catch (Exception ex)
            {
                retorno += ex.Message;
            }

            try
            {
                String idUnidadeDeMedida = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.ESPACAMENTO)?.valor.ToString();
                UnidadeDeMedida unidadeDeMedida = UnidadeDeMedidaRepository.Instance.findUnidadeDeMedida(Convert.ToInt64(idUnidadeDeMedida), String.Empty);
                if (unidadeDeMedida != null)
                {
                    setUnidadeDeMedidaEspacamento(Convert.ToInt32(idUnidadeDeMedida), unidadeDeMedida.sigla);
                }
            }
            catch (Exception ex)
            {
                retorno += ex.Message;
            }
            return retorno;
        }

        /// <summary>
        /// Starts from pt-BR but switches to "." for decimals and "," for grouping, so 1234.5
        /// formatted as N2 reads "1,234.50". Short time is 24-hour. A CultureInfo built with new
        /// can be changed; one taken from CultureInfo.GetCultureInfo is read-only and these
        /// assignments would throw.
        /// </summary>
        private void setRegionalSettings()
        {
            culture = new CultureInfo("pt-BR");
            culture.NumberFormat.CurrencyDecimalSeparator = ".";
            culture.NumberFormat.CurrencyGroupSeparator = ",";
            culture.NumberFormat.NumberDecimalSeparator = ".";
            culture.NumberFormat.NumberGroupSeparator = ",";
            culture.DateTimeFormat.ShortTimePattern = "HH:mm";
            // The date order follows the device's current culture, not pt-BR.
            culture.DateTimeFormat.ShortDatePattern = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.ShortDatePattern;
        }
        public CultureInfo getRegionalSettings()
        {
            return culture;
        }
        public NumberFormatInfo getNumberFormat()
        {
            return culture.NumberFormat;
        }
        public DateTimeFormatInfo getDateTimeFormat()
        {
            return culture.DateTimeFormat;
        }
        /// <summary>
        /// Returns the unmodified pt-BR date format, not affected by setRegionalSettings. A new
        /// object is built on every call.
        /// </summary>
        public DateTimeFormatInfo get_BR_DateTimeFormat()
        {
            return new CultureInfo("pt-BR").DateTimeFormat;
        }


        /// <summary>
        /// Parses text that may use either "." or "," as the decimal mark and rounds to
        /// nrCasaDecimal places. Null, empty or all-blank input returns 0 before any parsing.
        /// Convert.ToDecimal reads the result with the device's current culture, not with the
        /// culture built in setRegionalSettings.
        /// </summary>
        public decimal ConvertStringToDecimal(string valor, int nrCasaDecimal)
        {
            if (valor == null || valor.Trim().Equals(""))
            {
                return new decimal(0);
            }
            decimal valorReturn = 0;
            // Strips the prefix that the current culture puts before a currency amount, taken from
            // formatting 0 with C2 and cutting out "0,00". Any remaining "$" is removed
            // afterwards. The prefix is only found when the culture writes zero as "0,00".
            if (valor.IndexOf("$") > -1)
            {
                valor = valor.Replace(string.Format("{0:C2}", 0).Replace("0,00", string.Empty), string.Empty);
                valor = valor.Replace("$", string.Empty);
            }
            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Equals(",")
                    && CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator.Equals("."))
            {
                // IndexOf finds the first occurrence, and -1 means the character is absent. On a
                // device with "," decimal and "." grouping, the marks are swapped when "." comes
                // after the first ",". "1234.56" becomes "1234,56" (1234.56), "1,234.56" becomes
                // "1.234,56" (1234.56), and "1.234,56" is left as is (1234.56).
                if (valor.IndexOf(".") > valor.IndexOf(","))
                {
                    // "*" is a placeholder for the three-step swap, so an input that already holds
                    // "*" comes out with "," in its place.
                    valor = valor.Replace(".", "*");
                    valor = valor.Replace(",", ".");
                    valor = valor.Replace("*", ",");
                }

                valorReturn = Convert.ToDecimal(valor);
            }
            else
            {
                // On any other device the swap runs when "." comes before the first ",", which
                // includes "." being absent. "1234,56" becomes "1234.56", while "1,234.56" is left
                // as is.
                if (valor.IndexOf(".") < valor.IndexOf(","))
                {
                    valor = valor.Replace(".", "*");
                    valor = valor.Replace(",", ".");
                    valor = valor.Replace("*", ",");
                }

                valorReturn = Convert.ToDecimal(valor);
            }
            // Math.Round on a decimal rounds half to even, so 2.345 at 2 places gives 2.34 and
            // 2.355 gives 2.36.
            return Math.Round(valorReturn, nrCasaDecimal);
        }
        /// <summary>
        /// Same separator handling as the overload above, but without rounding, and with exponent
        /// support. Any failure is rethrown as a plain Exception whose message carries the original
        /// text; the original exception is not attached as inner.
        /// </summary>
        public decimal ConvertStringToDecimal(string valor)
        {

            if (valor == null || valor.Trim().Equals(""))
            {
                return (decimal)0;
            }

            try
            {
                decimal valorReturn = 0;

                if (valor.IndexOf("$") > -1)
                {
                    valor = valor.Replace(string.Format("{0:C2}", 0).Replace("0,00", string.Empty), string.Empty);
                    valor = valor.Replace("$", string.Empty);
                }

                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Equals(",")
                        && CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator.Equals("."))
                {
                    if (valor.IndexOf(".") > valor.IndexOf(","))
                    {
                        valor = valor.Replace(".", "*");
                        valor = valor.Replace(",", ".");
                        valor = valor.Replace("*", ",");
                    }

                    // Text containing "E" or "e" is parsed with the invariant culture and only
                    // AllowExponent and AllowDecimalPoint, so "1.5E3" gives 1500. Thousands
                    // separators, a sign or currency text are not accepted on this path.
                    if (valor.Contains("E") || valor.Contains("e"))
                    {
                        valorReturn = Decimal.Parse(valor, System.Globalization.NumberStyles.AllowExponent | System.Globalization.NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
                    }
                    else
                        valorReturn = Convert.ToDecimal(valor);
                }
                else
                {
                    if (valor.IndexOf(".") < valor.IndexOf(","))
                    {
                        valor = valor.Replace(".", "*");
                        valor = valor.Replace(",", ".");
                        valor = valor.Replace("*", ",");
                    }

                    if (valor.Contains("E") || valor.Contains("e"))
                    {
                        valorReturn = Decimal.Parse(valor, System.Globalization.NumberStyles.AllowExponent | System.Globalization.NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
                    }
                    else
                        valorReturn = Convert.ToDecimal(valor);
                }
                return valorReturn;
            }
            catch (Exception ex)
            {
                throw new Exception("Erro no método ConvertStringToDecimal " + ex.Message);
            }
        }
        /// <summary>
        /// Same separator swap as ConvertStringToDecimal, but without the null or blank guard,
        /// currency stripping or rounding. A null valor throws at the first IndexOf.
        /// </summary>
        public double ConvertStringToDouble(string valor)
        {
            double valorReturn = 0;
            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Equals(",")
                    && CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator.Equals("."))
            {
                if (valor.IndexOf(".") > valor.IndexOf(","))
                {
                    valor = valor.Replace(".", "*");
                    valor = valor.Replace(",", ".");
                    valor = valor.Replace("*", ",");
                }

                valorReturn = Convert.ToDouble(valor);
            }
            else
            {

                if (valor.IndexOf(".") < valor.IndexOf(","))
                {
                    valor = valor.Replace(".", "*");
                    valor = valor.Replace(",", ".");
                    valor = valor.Replace("*", ",");
                }

                valorReturn = Convert.ToDouble(valor);
            }
            return valorReturn;
        }
        public long getIdParceiro()
        {
            return this.idParceiro;
        }
        public void setIdParceiro(long newIdParceiro)
        {
            this.idParceiro = newIdParceiro;
        }
        public long getIdUsuario()
        {
            return this.idUsuario;
        }
        public void setIdUsuario(long newIdUsuario)
        {
            this.idUsuario = newIdUsuario;
        }
        public long getIdRepresentante()
        {
            return this.idRepresentante;
        }
        public void setIdRepresentante(long newIDRepresentante)
        {
            this.idRepresentante = newIDRepresentante;
        }

        public long getIdAgente()
        {
            return this.idAgente;
        }
        public void setIdAgente(long newIdAgente)
        {
            this.idAgente = newIdAgente;
        }

        public string getTecnicoAgronomoNome()
        {
            return this.tecnicoAgronomoNome;
        }

        public void setTecnicoAgronomoNome(string newTecnicoAgronomoNome)
        {
            this.tecnicoAgronomoNome = newTecnicoAgronomoNome;
        }

        public string getUsuarioLogin()
        {
            return this.usuarioLogin;
        }
        public void setUsuarioLogin(string newUsuarioLogin)
        {
            this.usuarioLogin = newUsuarioLogin;
        }
        public string getUsuarioNome()
        {
            return this.usuarioNome;
        }
        public void setUsuarioNome(string newUsuarioNome)
        {
            this.usuarioNome = newUsuarioNome;
        }
        public string getUsuarioSenha()
        {
            return this.usuarioSenha;
        }
        public void setUsuarioSenha(string newUsuarioSenha)
        {
            this.usuarioSenha = newUsuarioSenha;
        }
        public string getUsuarioEmail()
        {
            return this.usuarioEmail;
        }
        public void setUsuarioEmail(string newUsuarioEmail)
        {
            this.usuarioEmail = newUsuarioEmail;
        }

        public void setUsuarioDoPocket(bool isUsuarioDoPocket)
        {
            this.usuarioDoPocket = isUsuarioDoPocket;
        }

        public bool isUsuarioDoPocket()
        {
            return this.usuarioDoPocket;
        }

        public bool getIsSupervisor()
        {
            return this.isSupervisor;
        }
        public void setIsSupervisor(bool newIsSupervisor)
        {
            this.isSupervisor = newIsSupervisor;
        }

        public bool getIsProdutorDoTecnico()
        {
            return this.isProdutorDoTecnico;
        }
        public void setIsProdutorDoTecnico(bool newIsProdutorDoTecnico)
        {
            this.isProdutorDoTecnico = newIsProdutorDoTecnico;
        }


        public UnidadeDeMedida getUnidadeDeMedidaArea()
        {
            return unidadeDeMedidaArea;
        }
        /// <summary>
        /// Changes the existing UnidadeDeMedida object in place, so references taken earlier from
        /// the getter see the new id and sigla.
        /// </summary>
        public void setUnidadeDeMedidaArea(int newIdUmArea, String newDescUmArea)
        {
            unidadeDeMedidaArea.idUnidadeDeMedida = newIdUmArea;
            unidadeDeMedidaArea.sigla = newDescUmArea;
        }
        public UnidadeDeMedida getUnidadeDeMedidaProdutividade()
        {
            return unidadeDeMedidaProdutividade;
        }
        /// <summary>
        /// Copies the area, seeding-area, productivity and seeding units into two contexts. A null
        /// contexto or _contexto means this instance. The area block always runs; the other three
        /// run only when usuario is not null. Spacing is not loaded here.
        /// </summary>
        public async Task CarregarDemaisDadosContexto(Usuario usuario, MobileContext contexto, MobileContext _contexto)
        {
            try
            {
                contexto = contexto ?? this;
                _contexto = _contexto ?? this;
                // Uses new repository objects instead of the shared Instance ones held in the
                // static fields.
                var idUnidadeDeMedidaArea = (
                        await (new ConfiguracaoRepository()).GetConfiguracaoAsync(DCConfiguracao.AREA)
                    )?.valor;
                if (string.IsNullOrEmpty(idUnidadeDeMedidaArea))
                {
                    // The branch id comes from contexto even though the value is written to both
                    // contexts.
                    if (!String.IsNullOrEmpty(DCParametro.getParameterValue("AREA", contexto.getIdFilial())))
                    {
                        _contexto.setUnidadeDeMedidaArea(Convert
                            .ToInt32(DCParametro.getParameterValue("AREA", contexto.getIdFilial())),
                            DCParametro.getParameterDescricao("AREA", contexto.getIdFilial()));
                        contexto.setUnidadeDeMedidaArea(Convert
                            .ToInt32(DCParametro.getParameterValue("AREA", contexto.getIdFilial())),
                            DCParametro.getParameterDescricao("AREA", contexto.getIdFilial()));
                    }
                }
                else
                {
                    UnidadeDeMedida unidadeDeMedida = (new UnidadeDeMedidaRepository()).findUnidadeDeMedida(Convert
                        .ToInt64(idUnidadeDeMedidaArea), "");
                    if (unidadeDeMedida != null)
                    {
                        _contexto.setUnidadeDeMedidaArea(Convert.ToInt32(unidadeDeMedida.idUnidadeDeMedida),
                            unidadeDeMedida.sigla);
                    }
                    contexto.setUnidadeDeMedidaArea(Convert.ToInt32(unidadeDeMedida.idUnidadeDeMedida),
                        unidadeDeMedida.sigla);
                }
            }
            catch (Exception ex)
            {
                // Only the area block reports a failure to the user; failures in the blocks below
                // are swallowed silently.
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.CENTER);
            }

            ;
            if (usuario != null)
            {
                try
                {
                    var idUnidadeDeMedidaSemeadura = (
                            await (new ConfiguracaoRepository()).GetConfiguracaoAsync(
                                DCConfiguracao.SEMEADURAAREA))
                        ?.valor;

                    UnidadeDeMedida unidadeDeMedida =
                        (new UnidadeDeMedidaRepository()).findUnidadeDeMedida(Convert.ToInt64(idUnidadeDeMedidaSemeadura), "");
                    if (unidadeDeMedida != null)
                    {
                        // These seeding setters receive the unit's descricao, which ends up in the
                        // sigla field, while the productivity block passes sigla.
                        _contexto.setUnidadeDeMedidaSemeaduraArea(Convert.ToInt32(unidadeDeMedida.idUnidadeDeMedida), unidadeDeMedida.descricao);
                        contexto.setUnidadeDeMedidaSemeaduraArea(Convert.ToInt32(unidadeDeMedida.idUnidadeDeMedida), unidadeDeMedida.descricao);
                    }
                }
                catch{}
                try
                {
                    var idUnidadeDeMedidaProd = (
                            await (new ConfiguracaoRepository()).GetConfiguracaoAsync(
                                DCConfiguracao.PRODUTIVIDADE))
                        ?.valor;

                    UnidadeDeMedida unidadeDeMedida =
                        (new UnidadeDeMedidaRepository()).findUnidadeDeMedida(Convert.ToInt64(idUnidadeDeMedidaProd), "");
                    if (unidadeDeMedida != null)
                    {
                        _contexto.setUnidadeDeMedidaProdutividade(Convert.ToInt32(unidadeDeMedida.idUnidadeDeMedida), unidadeDeMedida.sigla);
                        contexto.setUnidadeDeMedidaProdutividade(Convert.ToInt32(unidadeDeMedida.idUnidadeDeMedida), unidadeDeMedida.sigla);
                    }
                }
                catch{}
                try
                {
                    var idUnidadeDeMedidaSemeadura = (
                            await (new ConfiguracaoRepository()).GetConfiguracaoAsync(
                                DCConfiguracao.SEMEADURA))
                        ?.valor;

                    UnidadeDeMedida unidadeDeMedida = (new UnidadeDeMedidaRepository()).findUnidadeDeMedida(Convert.ToInt64(idUnidadeDeMedidaSemeadura), "");
                    if (unidadeDeMedida != null)
                    {
                        _contexto.setUnidadeDeMedidaSemeadura(Convert.ToInt32(unidadeDeMedida.idUnidadeDeMedida), unidadeDeMedida.descricao);
                        contexto.setUnidadeDeMedidaSemeadura(Convert.ToInt32(unidadeDeMedida.idUnidadeDeMedida), unidadeDeMedida.descricao);
                    }
                }
                catch{}
            }
        }

        public void setUnidadeDeMedidaProdutividade(int newIdUmProdutividade, String newDescUmProdutividade)
        {
            unidadeDeMedidaProdutividade.idUnidadeDeMedida = newIdUmProdutividade;
            unidadeDeMedidaProdutividade.sigla = newDescUmProdutividade;
        }
        public UnidadeDeMedida getUnidadeDeMedidaSemeadura()
        {
            return unidadeDeMedidaSemeadura;
        }
        public void setUnidadeDeMedidaSemeadura(int newIdUmArea, String newDescUmArea)
        {
            unidadeDeMedidaSemeadura.idUnidadeDeMedida = newIdUmArea;
            unidadeDeMedidaSemeadura.sigla = newDescUmArea;
        }
        public UnidadeDeMedida getUnidadeDeMedidaSemeaduraArea()
        {
            return unidadeDeMedidaSemeaduraArea;
        }
        public void setUnidadeDeMedidaSemeaduraArea(int newIdUmArea, String newDescUmArea)
        {
            unidadeDeMedidaSemeaduraArea.idUnidadeDeMedida = newIdUmArea;
            unidadeDeMedidaSemeaduraArea.sigla = newDescUmArea;
        }
        public UnidadeDeMedida getUnidadeDeMedidaEspacamento()
        {
            return unidadeDeMedidaEspacamento;
        }

        public void setUnidadeDeMedidaEspacamento(int newIdUmArea, String newDescUmArea)
        {
            unidadeDeMedidaEspacamento.idUnidadeDeMedida = newIdUmArea;
            unidadeDeMedidaEspacamento.sigla = newDescUmArea;
        }
        public void setRowPropriedade(object rowPropriedade)
        {
            this.rowPropriedade = rowPropriedade;
        }
        public void setRowFilial(object rowFilial)
        {
            this.rowFilial = rowFilial;
        }

        public object getRowFilial()
        {
            return rowFilial;
        }
        public void setRowSafra(object rowSafra)
        {
            this.rowSafra = rowSafra;
        }

        public object getRowSafra()
        {
            return this.rowSafra;
        }
        public object getRowPropriedade()
        {
            return this.rowPropriedade;
        }

        public string getDatabasePassword()
        {
            return databasePassword;
        }
        public string getDatabaseUser()
        {
            return databaseUser;
        }
        public string getPerfilAcesso()
        {
            return perfilAcesso;
        }

        public void setPerfilAcesso(string valor)
        {
            perfilAcesso = valor;
        }

        public void setFinalDominio(decimal valor)
        {
            finalDominio = valor;
        }

        public decimal getFinalDominio()
        {
            return finalDominio;
        }

        public void setInicioDominio(decimal valor)
        {
            inicioDominio = valor;
        }

        public decimal getInicioDominio()
        {
            return inicioDominio;
        }

        public bool getIsTecnicoAgronomo()
        {
            return isTecnicoAgronomo;
        }

        public void setIsTecnicoAgronomo(bool isTecnicoAgronomo)
        {
            this.isTecnicoAgronomo = isTecnicoAgronomo;
        }

        public bool getIsVendedor()
        {
            return isVendedor;
        }

        public void setIsVendedor(bool isVendedor)
        {
            this.isVendedor = isVendedor;
        }

        /// <summary>
        /// Labels are stored as "singular|plural"; this returns the text before "|", so
        /// "Produtor|Produtores" gives "Produtor". The configuration value takes precedence over
        /// the branch parameter. The field is rewritten on every call rather than used as a cache.
        /// </summary>
        public String getNomenclaturaRUC(String produtorPadrao = null)
        {
            try
            {
                nomenclaturaProdutor = configuracaoDAO.GetConfiguracao(DCConfiguracao.NOMENCLATURA_PARCEIRO_GERAL)?.valor;
                if (string.IsNullOrEmpty(nomenclaturaProdutor))
                {
                    String produtorValor = DCParametro.getParameterValue("NOMENCLATURA_PARCEIRO_GERAL", getIdFilial());
                    if (String.IsNullOrEmpty(produtorValor))
                    {
                        return produtorPadrao;
                    }
                    else
                    {
                        return produtorValor.Split('|')[0].Trim();
                    }
                }
                else
                {
                    return nomenclaturaProdutor.Split('|')[0].Trim();
                }
            }
            catch
            {
                return produtorPadrao;
            }
        }

        public String getNomenclaturaProdutor(String produtorPadrao = "Parceiro")
        {
            try
            {
                nomenclaturaProdutor = configuracaoDAO.GetConfiguracao(DCConfiguracao.NOMENCLATURA_PARCEIRO_GERAL)?.valor;
                if (string.IsNullOrEmpty(nomenclaturaProdutor))
                {
                    String produtorValor = DCParametro.getParameterValue("NOMENCLATURA_PARCEIRO_GERAL", getIdFilial(), false);
                    if (string.IsNullOrEmpty(produtorValor))
                    {
                        return produtorPadrao;
                    }
                    else
                    {
                        return produtorValor.Split('|')[0].Trim();
                    }
                }
                else
                {
                    return nomenclaturaProdutor.Split('|')[0].Trim();
                }
            }
            catch
            {
                return produtorPadrao;
            }
        }

        /// <summary>
        /// Only the branch-parameter path returns the text after "|". For "Produtor|Produtores"
        /// that gives "Produtores", and text without "|" is returned whole. The configuration path
        /// returns the part before "|".
        /// </summary>
        public String getNomenclaturaProdutores(String produtorPadrao = null)
        {
            try
            {
                nomenclaturaProdutores = configuracaoDAO.GetConfiguracao(DCConfiguracao.NOMENCLATURA_PARCEIRO_GERAL)?.valor;
                if (string.IsNullOrEmpty(nomenclaturaProdutores))
                {
                    String nomenclaturaProdutorSplit = DCParametro.getParameterValue("NOMENCLATURA_PARCEIRO_GERAL", getIdFilial(), false);
                    if (string.IsNullOrEmpty(nomenclaturaProdutorSplit))
                    {
                        return produtorPadrao;
                    }
                    else
                    {
                        string[] produtores = nomenclaturaProdutorSplit.Split("|".ToCharArray());
                        return (produtores.Count() > 1 ? produtores[1] : nomenclaturaProdutorSplit).Trim();
                    }
                }
                else
                {
                    return nomenclaturaProdutores.Split('|')[0].Trim();
                }
            }
            catch
            {
                return produtorPadrao;
            }
        }

        public String getNomenclaturaProdutorAT(String produtorPadrao = null)
        {
            try
            {
                nomenclaturaProdutorAT = configuracaoDAO.GetConfiguracao(DCConfiguracao.NOMENCLATURA_PARCEIRO_GERAL)?.valor;
                if (string.IsNullOrEmpty(nomenclaturaProdutorAT))
                {
                    String produtorValor = DCParametro.getParameterValue("NOMENCLATURA_PARCEIRO_GERAL", getIdFilial());
                    if (String.IsNullOrEmpty(produtorValor))
                    {
                        return produtorPadrao;
                    }
                    else
                    {
                        return produtorValor.Split('|')[0].Trim();
                    }
                }
                else
                {
                    return nomenclaturaProdutorAT.Split('|')[0].Trim();
                }
            }
            catch
            {
                return produtorPadrao;
            }
        }

        public String getNomenclaturaProdutoresAT(String produtorPadrao = null)
        {
            try
            {
                nomenclaturaProdutoresAT = configuracaoDAO.GetConfiguracao(DCConfiguracao.NOMENCLATURA_PARCEIRO_ASSTECNICA)?.valor;
                if (string.IsNullOrEmpty(nomenclaturaProdutoresAT))
                {
                    String produtorValor = DCParametro.getParameterValue("NOMENCLATURA_PARCEIRO_ASSTECNICA", getIdFilial());
                    if (String.IsNullOrEmpty(produtorValor))
                    {
                        return produtorPadrao;
                    }
                    else
                    {
                        return produtorValor.Split('|')[0].Trim();
                    }
                }
                else
                {
                    return nomenclaturaProdutoresAT.Split('|')[0].Trim();
                }
            }
            catch
            {
                // On failure this returns whatever the field holds, not produtorPadrao.
                return nomenclaturaProdutoresAT;
            }
        }

        public string getNomenclaturaFilial(String nomenclaturaPadrao = null)
        {
            try
            {
                nomenclaturaFilial = configuracaoDAO.GetConfiguracao(DCConfiguracao.NOMENCLATURA_FILIAL)?.valor;
                if (string.IsNullOrEmpty(nomenclaturaFilial))
                {
                    String filialValor = DCParametro.getParameterValue("NOMENCLATURA_FILIAL", getIdFilial());
                    if (String.IsNullOrEmpty(filialValor))
                    {
                        return nomenclaturaPadrao;
                    }
                    else
                    {
                        return filialValor.Split('|')[0].Trim();
                    }
                }
                else
                {
                    return nomenclaturaFilial.Split('|')[0].Trim();
                }
            }
            catch
            {

                return nomenclaturaPadrao;
            }
        }

        /// <summary>
        /// A null result from the unit lookup throws on .sigla and is caught, so nomenclaturaPadrao
        /// is returned.
        /// </summary>
        public string getUnidadeMedidaAreaConfig(String nomenclaturaPadrao = null)
        {
            try
            {
                nomenclaturaArea = configuracaoDAO.GetConfiguracao(DCConfiguracao.AREA)?.valor;
                if (string.IsNullOrEmpty(nomenclaturaArea))
                {
                    String unmValor = DCParametro.getParameterValue("AREA", getIdFilial());
                    if (string.IsNullOrEmpty(unmValor))
                    {
                        return nomenclaturaPadrao;
                    }
                    else
                    {
                        return UnidadeDeMedidaRepository.Instance.findUnidadeDeMedida(Convert.ToInt64(unmValor), "HA")
                            .sigla;
                    }
                }
                else
                {
                    return UnidadeDeMedidaRepository.Instance
                        .findUnidadeDeMedida(Convert.ToInt64(nomenclaturaArea), "HA").sigla;
                }
            }
            catch
            {
                return nomenclaturaPadrao;
            }
        }

        /// <summary>
        /// A missing configuration throws on .valor and is caught, giving "0".
        /// </summary>
        public String getAtivaRuc()
        {
            try
            {
                Configuracao atv = configuracaoDAO.GetConfiguracao(DCConfiguracao.ATIVAR_RUC);
                return atv.valor;
            }
            catch
            {
                return "0";
            }
        }

        public String getAreaDeNegocioAgendaAtendimento()
        {
            try
            {
                Configuracao areaDeNegocio = configuracaoDAO.GetConfiguracao(DCConfiguracao.MOSTRARAREADENEGOCIONAAGENDAEATENDIMENTO);
                return areaDeNegocio.valor;
            }
            catch
            {
                return "0";
            }
        }

        /// <summary>
        /// ATIVAR_RUC "1" gives "RUC", "2" gives "RFC", and any other value or a missing setting
        /// gives the Brazilian label.
        /// </summary>
        public String getNomenclaturaCPF()
        {
            try
            {
                Configuracao atv = configuracaoDAO.GetConfiguracao(DCConfiguracao.ATIVAR_RUC);
                if (atv.valor == "1")
                    return "RUC";
                else if (atv.valor == "2")
                    return "RFC";
                else
                    return "CPF";
            }
            catch
            {
                return "CPF";
            }
        }

        public String getNomenclaturaCNPJ()
        {
            try
            {
                Configuracao atv = configuracaoDAO.GetConfiguracao(DCConfiguracao.ATIVAR_RUC);
                if (atv.valor == "1")
                    return "RUC";
                else if (atv.valor == "2")
                    return "RFC";
                else
                    return "CNPJ";
            }
            catch
            {
                return "CNPJ";
            }
        }

        public String getNomenclaturaCPFCNPJ()
        {
            try
            {
                Configuracao atv = configuracaoDAO.GetConfiguracao(DCConfiguracao.ATIVAR_RUC);
                if (atv.valor == "1")
                    return "RUC";
                else if (atv.valor == "2")
                    return "RFC";
                else
                    return "CPF/CNPJ";
            }
            catch
            {
                return "CPF/CNPJ";
            }
        }

        /// <summary>
        /// The custom freight label is used only when the rename flag is exactly "1"; otherwise, or
        /// if either setting is missing, the default text is returned.
        /// </summary>
        public String getNomenclaturaCIF()
        {
            try
            {
                if (configuracaoDAO.GetConfiguracao(DCConfiguracao.PARAM_ALTERAR_NOMENCLATURA_FRETE).valor == "1")
                {
                    return configuracaoDAO.GetConfiguracao(DCConfiguracao.PARAM_NOMENCLATURA_CIF).valor;
                }
                else return "Meta CIF";
            }
            catch
            {
                return "Meta CIF";
            }

        }

        public String getNomenclaturaFOB()
        {
            try
            {
                if (configuracaoDAO.GetConfiguracao(DCConfiguracao.PARAM_ALTERAR_NOMENCLATURA_FRETE).valor == "1")
                {
                    return configuracaoDAO.GetConfiguracao(DCConfiguracao.PARAM_NOMENCLATURA_FOB).valor;
                }
                else return "FOB";
            }
            catch
            {
                return "FOB";
            }

        }

        /// <summary>
        /// Same split rule as getNomenclaturaProdutores: the branch parameter gives the text after
        /// "|", while the configuration value gives the text before it.
        /// </summary>
        public string getNomenclaturaFiliais(String nomenclaturaPadrao = null)
        {
            try
            {
                nomenclaturaFiliais = configuracaoDAO.GetConfiguracao(DCConfiguracao.NOMENCLATURA_FILIAL)?.valor;
                if (string.IsNullOrEmpty(nomenclaturaFiliais))
                {
                    String filialValor = DCParametro.getParameterValue("NOMENCLATURA_FILIAL", getIdFilial());
                    if (String.IsNullOrEmpty(filialValor))
                    {
                        return nomenclaturaPadrao;
                    }
                    else
                    {
                        string[] nomenclaturaFilialSplit = filialValor.Split('|');
                        return (nomenclaturaFilialSplit.Count() > 1 ? nomenclaturaFilialSplit[1] : filialValor).Trim();
                    }
                }
                else
                {
                    return nomenclaturaFiliais.Split('|')[0].Trim();
                }
            }
            catch
            {
                return nomenclaturaPadrao;
            }
        }

        /// <summary>
        /// Only the exact parameter value "1" turns this on; any other value or a failed read gives
        /// false.
        /// </summary>
        public bool exibeCNPJnoLocal()
        {
            try
            {
                return "1".Equals(DCParametro.getParameterValue("EXIBIR_CNPJ_LOCAL", Instance.getIdFilial()));
            }
            catch (Exception ex)
            {
                return false;
            }

        }

        public bool exibeNomeParceiroNoLocal()
        {
            try
            {
                return "1".Equals(DCParametro.getParameterValue("EXIBIR_NOME_PARCEIRO_LOCAL", Instance.getIdFilial()));
            }
            catch (Exception ex)
            {
                return false;
            }

        }

        /// <summary>
        /// The currency name is cached in the field after the first non-empty read, then mapped to
        /// its code; "DOLAR" gives "3". A failed read falls back to the code for "REAL".
        /// </summary>
        public string getConfiguracaoMonetariaMoeda()
        {
            try
            {
                if (configMonetariaMoeda.IsNullOrEmpty())
                {
                    configMonetariaMoeda = configuracaoDAO.GetConfiguracao(DCConfiguracao.CONFIG_MONETARIA_MOEDA).valor;
                }
                return TratarConfiguracaoMonetaria(configMonetariaMoeda);
            }
            catch
            {
                return TratarConfiguracaoMonetaria("REAL");
            }
        }

        /// <summary>
        /// Unlike the other monetary getters, this one never stores what it reads, so each call
        /// goes to the repository while the field stays empty. It falls back to "DOIS", while the
        /// travel and order variants fall back to "TRES".
        /// </summary>
        public string getConfiguracaoMonetariaCasasDecimais()
        {
            try
            {
                if (configMonetariaCasasDecimais.IsNullOrEmpty())
                    return configuracaoDAO.GetConfiguracao(DCConfiguracao.CONFIG_MONETARIA_CASAS_DECIMAIS).valor;
                return configMonetariaCasasDecimais;
            }
            catch
            {
                return "DOIS";
            }
        }

        public string getConfiguracaoMonetariaMoedaViagem()
        {
            try
            {
                if (configMonetariaMoedaViagem.IsNullOrEmpty())
                {
                    configMonetariaMoedaViagem = configuracaoDAO.GetConfiguracao(DCConfiguracao.CONFIG_MONETARIA_MOEDA_VIAGEM).valor;
                }
                return TratarConfiguracaoMonetaria(configMonetariaMoedaViagem);
            }
            catch
            {
                return TratarConfiguracaoMonetaria("REAL");
            }
        }

        public string getConfiguracaoMonetariaCasasDecimaisViagem()
        {
            try
            {
                if (configMonetariaCasasDecimaisViagem.IsNullOrEmpty())
                {
                    configMonetariaCasasDecimaisViagem = configuracaoDAO.GetConfiguracao(DCConfiguracao.CONFIG_MONETARIA_CASAS_DECIMAIS_VIAGEM).valor;
                }
                return configMonetariaCasasDecimaisViagem;
            }
            catch
            {
                return "TRES";
            }
        }
        public string getConfiguracaoMonetariaCasasDecimaisDespesaQuantidadeViagem()
        {
            try
            {
                if (configMonetariaCasasDecimaisDespesaQuantidadeViagem.IsNullOrEmpty())
                {
                    configMonetariaCasasDecimaisDespesaQuantidadeViagem = configuracaoDAO.GetConfiguracao(DCConfiguracao.CONFIG_MONETARIA_CASAS_DECIMAIS_DESPESA_VIAGEM).valor;
                }
                return configMonetariaCasasDecimaisDespesaQuantidadeViagem;
            }
            catch
            {
                return "TRES";
            }
        }

        public string getConfiguracaoMonetariaMoedaPedido()
        {
            try
            {
                if (configMonetariaMoedaPedido.IsNullOrEmpty())
                {
                    configMonetariaMoedaPedido = configuracaoDAO.GetConfiguracao(DCConfiguracao.CONFIG_MONETARIA_MOEDA_PEDIDO).valor;
                }
                return TratarConfiguracaoMonetaria(configMonetariaMoedaPedido);
            }
            catch
            {
                return TratarConfiguracaoMonetaria("REAL");
            }
        }

        public string getConfiguracaoMonetariaCasasDecimaisPedido()
        {
            try
            {
                if (configMonetariaCasasDecimaisPedido.IsNullOrEmpty())
                {
                    configMonetariaCasasDecimaisPedido = configuracaoDAO.GetConfiguracao(DCConfiguracao.CONFIG_MONETARIA_CASAS_DECIMAIS_PEDIDO).valor;
                }
                return configMonetariaCasasDecimaisPedido;
            }
            catch
            {
                return "TRES";
            }
        }

        public string getConfiguracaoMascaraNumerica()
        {
            try
            {
                var configuracao = configuracaoDAO.GetConfiguracao(DCConfiguracao.CONFIG_MASCARA_NUMERICA);
                // A null or empty mask setting is reported as "0".
                return configuracao.valor != null && configuracao.valor != "" ? configuracao.valor : "0";
            }
            catch
            {
                return "0";
            }
        }

        public string getNomenclaturaGrauDeInfluencia()
        {
            try
            {
                return configuracaoDAO.GetConfiguracao(DCConfiguracao.NOMENCLATURA_GRAU_DE_INFLUENCIA).valor;
            }
            catch
            {
                return "Grau de Influência";
            }
        }

        public string getNomenclaturaFabricante()
        {
            try
            {
                var configuracao = configuracaoDAO.GetConfiguracao(DCConfiguracao.CONSULTAPRODUTO_NOMENCLATURA_FABRICANTE);
                return configuracao.valor == null || configuracao.valor == "" ? "Fabricante" : configuracao.valor;
            }
            catch
            {
                return "Fabricante";
            }
        }

        /// <summary>
        /// Maps a currency name to its numeric code as text. Any other value, including one that is
        /// already a code like "3", passes through unchanged; null goes to default and comes back
        /// null.
        /// </summary>
        public String TratarConfiguracaoMonetaria(String Moeda)
        {
            switch (Moeda)
            {
                case "PADRAO": return "0";
                case "REAL": return "1";
                case "GUARANI": return "2";
                case "DOLAR": return "3";
                case "PESO_ARGENTINO": return "4";
                default: return Moeda;
            }
        }

        /// <summary>
        /// Compares calendar dates only, with both ends inclusive; a missing end counts as today.
        /// With today the 10th, a range 10th to 10th is valid, and a range ending on the 9th is
        /// not.
        /// </summary>
        public static bool AvaliaVigencia(DateTime? inicio, DateTime? fim)
        {
            var hoje = MobileContext.Instance.DataHoraAtual.Date;

            if (!inicio.HasValue) inicio = hoje;
            if (!fim.HasValue) fim = hoje;

            if (inicio.Value.Date > hoje) return false;
            if (fim.Value.Date < hoje) return false;
            return true;
        }
        /// <summary>
        /// Local device time, read fresh on every access.
        /// </summary>
        public DateTime DataHoraAtual
        {
            get
            {
                return DateTime.Now;
            }
        }
        public string DataHoraAtual_Texto
        {
            get
            {
                // In a custom format, "/" and ":" are replaced by the current culture's date and
                // time separators, so the text is not always slash-separated.
                return this.DataHoraAtual.ToString("MM/dd/yyyy HH:mm:ss");
            }
        }
    }
}
