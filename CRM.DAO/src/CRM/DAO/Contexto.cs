/*
 * Holds one process-wide context, set by AssignNewInstance, that records the execution kind (Web
 * or Smart), the connection string, the culture and a helper object through which sessions, SQL
 * queries and e-mail are reached. In Web mode, session data is fetched through the helper on every
 * read. In Smart mode it is cached in a field until LimparContextoAtual or LimpaContextoSessao
 * clears it. All the session properties read through ContextoSessao, so AssignNewInstance must run
 * before any of them. The current time comes from the database in Web mode and from the local
 * clock otherwise.
 */
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.DAO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;

namespace CRM.DAO
{
    public class Contexto
    {
        /// <summary>
        /// Created on the first read of NextIDSmart and shared by every Contexto, so it survives
        /// AssignNewInstance.
        /// </summary>
        private static contexto.NextIDSmart _NextIDSmart = null;

        /// <summary>
        /// Session cache used only in Smart mode; the Web branch never writes it.
        /// LimparContextoAtual and LimpaContextoSessao reset it to null.
        /// </summary>
        private CRM.DAO.contexto.ContextoSessao contextoSessao = null;

        public static Contexto Instance { get; private set; }

        public static IContextoUtil Util
        {
            get
            {
                // Null when no instance has been assigned yet, or when the instance has no helper.
                return Contexto.Instance?.ContextoUtil;
            }
        }

        public IContextoUtil ContextoUtil { get; private set; }

        public string ConnectionString { get; private set; }

        public CultureInfo Cultura { get; private set; }

        public CRM.DAO.contexto.TipoContexto Tipo { get; private set; }

        public static void AssignNewInstance(CRM.DAO.contexto.TipoContexto TipoContexto, IContextoUtil ContextoUtil, string ConnectionString, CultureInfo CultureInfo)
        {
            // Replaces the whole instance, so the previous one's cached session is dropped along
            // with it.
            Contexto.Instance = new Contexto()
            {
                Tipo = TipoContexto,
                ConnectionString = ConnectionString,
                Cultura = CultureInfo,
                ContextoUtil = ContextoUtil
            };
        }

        public static void LimparContextoAtual()
        {
            // Clears the helper's current context first, then the Smart-mode cache, so the next
            // session read fetches again.
            Contexto.Instance?.ContextoUtil?.LimparContextoAtual();
            if (Contexto.Instance != null) Contexto.Instance.contextoSessao = null;
        }

        public void EnviarEmail(string Modulo, string Assunto, string Conteudo, IEnumerable<string> EmailsDestinatarios)
        {
            this.ContextoUtil.EnviarEmail(Modulo, Assunto, Conteudo, EmailsDestinatarios);
        }

        public bool ContextoWeb()
        {
            return Tipo == DAO.contexto.TipoContexto.Web;
        }

        public bool ContextoSmart()
        {
            return Tipo == DAO.contexto.TipoContexto.Smart;
        }

        public DateTime DataHoraAtual
        {
            get
            {
                DateTime Resultado;
                // Reads the type from the static Instance rather than from this object, and the
                // query below goes through the static Util.
                var TipoContexto = Contexto.Instance.Tipo;
                switch (TipoContexto)
                {
                    case DAO.contexto.TipoContexto.Web:
                        using (var q = Contexto.Util.SQLQueryNewInstance())
                        {
                            try
                            {
                                // The server truncates its own clock to whole seconds before
                                // returning it.
                                q.SQL = @"SELECT DATE_TRUNC('SECOND', CAST(NOW() AS TIMESTAMP)) AS VALOR";
                                Resultado = Convert.ToDateTime(q.OpenFirstOrDefault<CRM.Entidades.entidades.EntidadeGenerica>().Valor);
                            }
                            catch
                            {
                                //erro na conexao/timeout?
                                CultureInfo.CurrentCulture.ClearCachedData();
                                TimeZoneInfo.ClearCachedData();
                                // Fallback when the query throws: cached culture and time-zone
                                // data are cleared first, so the local clock is read with the
                                // current system settings.
                                Resultado = DateTime.Now;
                            }
                        }
                        // Drops sub-second ticks, which matters for the DateTime.Now fallback
                        // while keeping Kind. For example, 12,345,678 ticks minus 12,345,678 %
                        // 10,000,000 (that is, 2,345,678) gives 10,000,000, exactly one second.
                        Resultado = new DateTime(Resultado.Ticks - (Resultado.Ticks % TimeSpan.TicksPerSecond), Resultado.Kind);
                        return Resultado;
                    case DAO.contexto.TipoContexto.Smart:
                    default:
                        // Smart mode keeps sub-second precision, unlike the Web branch.
                        return System.DateTime.Now;
                }
            }
        }

        public String DataHoraAtual_Texto
        {
            get
            {
                // Month-first order; in custom format strings, '/' and ':' are replaced by the
                // current culture's date and time separators.
                return DataHoraAtual.ToString("MM/dd/yyyy HH:mm:ss");
            }
        }

        public static CRM.DAO.contexto.NextIDSmart NextIDSmart
        {
            get
            {
                if (_NextIDSmart == null)
                    _NextIDSmart = new contexto.NextIDSmart();
                return _NextIDSmart;
            }
        }

        private CRM.DAO.contexto.ContextoSessao GetContextoSessao()
        {
            var TipoContexto = this.Tipo;
            switch (TipoContexto)
            {
                case DAO.contexto.TipoContexto.Web:
                    // Web mode asks the helper on every call and caches nothing.
                    return this.ContextoUtil?.GetContextoAtual();
                case DAO.contexto.TipoContexto.Smart:
                default:
                    // Smart mode fetches once; a null result is not stored as a hit, so the next
                    // call tries again.
                    if (this.contextoSessao == null)
                        this.contextoSessao = this.ContextoUtil?.GetContextoAtual();
                    return this.contextoSessao;
            }
        }

        private async Task<CRM.DAO.contexto.ContextoSessao> GetContextoSessaoAsync()
        {
            var TipoContexto = this.Tipo;
            switch (TipoContexto)
            {
                case DAO.contexto.TipoContexto.Web:
                    return this.ContextoUtil?.GetContextoAtual();
                case DAO.contexto.TipoContexto.Smart:
                default:
                    if (this.contextoSessao == null)
                        this.contextoSessao = await this.ContextoUtil?.GetContextoAtualAsync();
                    return this.contextoSessao;
            }
        }

        private void LimpaContextoSessao()
        {
            this.contextoSessao = null;
        }

        public CRM.DAO.contexto.ContextoSessao ContextoSessao
        {
            get
            {
                return this.GetContextoSessao();
            }
        }



        public CRM.Entidades.entidades.Usuario UsuarioLogin
        {
            get
            {
                // Each session property reads ContextoSessao anew, which in Web mode means one
                // helper call per property read, with no null check on the session.
                return ContextoSessao.UsuarioLogin;
            }
        }


        public long IDUsuario
        {
            get
            {
                return ContextoSessao.IDUsuario;
            }
        }

        public long IDFilial
        {
            get
            {
                return ContextoSessao.IDFilial;
            }
        }

        public string FilialDescricao
        {
            get
            {
                return ContextoSessao.filialDescricao.ColocarND();
            }
        }

        public long IDGrupoEmpresarial
        {
            get
            {
                return ContextoSessao.IDGrupoEmpresarial;
            }
        }

        public Usuario Usuario
        {
            get
            {
                return ContextoSessao.Usuario;
            }
        }

        public List<long> IdsRegiaoTRR
        {
            get
            {
                return ContextoSessao.IdsRegiaoTRR;
            }
        }

        public bool exibeCNPJnoLocal
        {
            get
            {
                return ContextoSessao.exibeCNPJnoLocal();
            }
        }

        public bool exibeNomeParceiroNoLocal
        {
            get
            {
                return ContextoSessao.exibeNomeParceiroNoLocal();
            }
        }

        public string empresaNome
        {
            get
            {
                return ContextoSessao.empresaNome;
            }
        }

        public bool preencheuFilialSmart
        {
            get
            {
                // True once the session has a branch object assigned.
                return ContextoSessao.Filial != null;
            }
        }


        public void SetContextoSessao()
        {
            // The result is discarded; in Smart mode this fills the cache ahead of later reads,
            // and in Web mode it only triggers one fetch.
            GetContextoSessao();
        }

        public async Task SetContextoSessaoAsync()
        {
            await GetContextoSessaoAsync();
        }

        /// <summary>
        /// Name of the branch parameter holding the price table used when none is chosen.
        /// </summary>
        public const string GLOBALIDTabelaPreco = "GLOBALIDTABELAPRECO";

        /// <summary>
        /// The key a picker filters its rows by, from the data a field carries: the text trimmed,
        /// in lower case and without accents (as the pickers compare their rows).
        /// </summary>
        public string getDataHashBySecret(string texto)
        {
            // Null becomes empty; FormD decomposition splits accented letters into a base letter
            // followed by combining marks.
            var decomposto = (texto ?? string.Empty).Trim().Normalize(System.Text.NormalizationForm.FormD);
            var chave = new System.Text.StringBuilder();
            foreach (char c in decomposto)
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    chave.Append(c);
            // Recomposes what remains and lower-cases it culture-independently, so "  Ação "
            // yields "acao".
            return chave.ToString().Normalize(System.Text.NormalizationForm.FormC).ToLowerInvariant();
        }
    }
}
