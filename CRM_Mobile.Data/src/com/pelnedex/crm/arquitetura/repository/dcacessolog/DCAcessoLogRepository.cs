/*
 * Writes one DCACESSOLOG row per call, recording the user, the access profile, the branch, the
 * client details, the current session id and the current time, with AMBIENTE set to "M".
 */
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.login;
using CRM_Mobile.Domain;

namespace com.pelnedex.crm.arquitetura.repository.dcacessolog
{
    public class DCAcessoLogRepository : Repository
    {
        #region Singleton
        private static DCAcessoLogRepository _Instance;

        public static DCAcessoLogRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new DCAcessoLogRepository();
                }
                return _Instance;
            }
        }
        #endregion

        /// <summary>
        /// Returns false without writing when IDUsuario is -1 or the id generator gives 0.
        /// Otherwise it returns true only when the insert reports exactly one affected row.
        /// </summary>
        public bool Salvar(long IDUsuario, string Navegador, string Versao, string Dispositivo, long IDPerfilAcesso, long IDFilial)
        {
            if (IDUsuario == -1)
            {
                return false;
            }

            // The new key comes from DralaTra's sequence for DCACESSOLOG, and 0 from it is treated
            // as failure.
            long IDDCAcessoLog = DralaTra.getInstance().getNextID("DCACESSOLOG");

            if (IDDCAcessoLog == 0)
            {
                return false;
            }

            // Values are added in the same order as the column list in the INSERT. Reordering
            // these lines would write values into the wrong columns.
            List<object> parms = new List<object>();

            parms.Add(IDDCAcessoLog);
            parms.Add(IDUsuario);
            parms.Add(Contexto.Instance.DataHoraAtual);
            parms.Add(Navegador);
            parms.Add(Versao);
            parms.Add(Dispositivo);
            parms.Add(RegraLogin.sessionID);
            parms.Add(IDPerfilAcesso);
            parms.Add(IDFilial);
            parms.Add("M");

            return this.Insert(@"INSERT 
                              INTO DCACESSOLOG (IDDCACESSOLOG, 
                                                IDUSUARIO, 
                                                DATAHORA, 
                                                NAVEGADOR, 
                                                VERSAO, 
                                                DISPOSITIVO, 
                                                SESSIONID,
                                                IDPERFILACESSOWEB,
                                                IDFILIAL,
                                                AMBIENTE) 
                            VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", parms.ToArray()) == 1;
        }
    }
}
