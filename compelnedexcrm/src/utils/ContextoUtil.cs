/*
 * Keeps one shared instance that caches the current session context and creates SQL query and
 * transaction objects. The user and branch are loaded through UsuarioBO and FilialBO, using the
 * ids held by MobileContext. Both getters load them only while the cache is null, and
 * LimparContextoAtual clears it so the next call reloads. SQLQueryNewInstance reads the sync
 * version from DroidUtils, keeps it, and passes the logging flag through only when that version is
 * 1.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android;
using Android.App;
using CRM.DAO;
using CRM.DAO.contexto;
using CRM.DAO.interfaces;
using CRM.DAO.SQLite;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.utils
{
    public class ContextoUtil : IContextoUtil
    {
        /// <summary>
        /// Backing store for Instance; it is set on the first read and not reset anywhere here.
        /// </summary>
        private static ContextoUtil _ContextoUtil { get; set; }

        public static ContextoUtil Instance
        {
            get
            {
                // Every later read of Instance returns this same object.
                if (_ContextoUtil == null)
                {
                    _ContextoUtil = new ContextoUtil();
                }

                return _ContextoUtil;
            }
        }

        /// <summary>
        /// Cached session; null means it has not been loaded yet or was cleared by
        /// LimparContextoAtual.
        /// </summary>
        private ContextoSessao ContextoAtual;

        /// <summary>
        /// -1 means "not read yet", so DroidUtils.VersaoSync is called again only while it keeps
        /// returning -1.
        /// </summary>
        private int versaoSync = -1;
        /// <summary>
        /// Private, so Instance is the only way to get an object.
        /// </summary>
        private ContextoUtil() { }

        public ContextoSessao GetContextoAtual()
        {
            if (ContextoAtual == null) 
            {
                ContextoAtual = new ContextoSessao();
                var usuario = new UsuarioBO().Get(MobileContext.Instance.getIdUsuario());
                ContextoAtual.Usuario = usuario;
                // The same loaded user fills both the session user and the login user.
                ContextoAtual.UsuarioLogin = usuario;
                ContextoAtual.Filial = new FilialBO().Get(MobileContext.Instance.getIdFilial(), true);
            }

            return ContextoAtual;
        }
        
        public async Task<ContextoSessao> GetContextoAtualAsync()
        {
            if (ContextoAtual == null) 
            {
                // The context is built in a local variable and stored only after both awaits
                // finish, so ContextoAtual never holds a half-filled context.
                var contexto = new ContextoSessao();
                var usuario = await new UsuarioBO().GetAsync(MobileContext.Instance.getIdUsuario());
                contexto.Usuario = usuario;
                contexto.UsuarioLogin = usuario;
                contexto.Filial = await new FilialBO().GetAsync(MobileContext.Instance.getIdFilial(), true);
                ContextoAtual = contexto;
            }

            return ContextoAtual;
        }

        public void LimparContextoAtual()
        {
            // The next Get call reloads the user and branch from the current MobileContext ids.
            ContextoAtual = null;
        }

        public void EnviarEmail(string Modulo, string Assunto, string Conteudo, IEnumerable<string> EmailsDestinatarios)
        {
        }

        public ISQLQuery SQLQueryNewInstance(ITransactionDB ITransactionDB = null, bool GravarLog = true, bool UsarTransacaoEmQueries = false)
        {
            if (versaoSync == -1)
            {
                versaoSync = DroidUtils.VersaoSync();
            }
            // Example: with versaoSync 1, GravarLog is passed as given; any other value, such as 0
            // or 2, forces logging off.
            if (versaoSync == 1)
            {
                return new SQLQuery(ITransactionDB, GravarLog, UsarTransacaoEmQueries);
            }
            else
            {
                return new SQLQuery(ITransactionDB, false, UsarTransacaoEmQueries);
            }
            
        }

        public ITransactionDB TransactionDBNewInstance()
        {
            return new TransactionDB();
        }
    }
}
