/*
 * Records one menu-navigation entry per call as a row in DCMENULOG, through the Insert helper
 * inherited from Repository; one lazily created instance serves all callers.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.login;
using CRM_Mobile.Domain;
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.arquitetura.repository.dcmenulog
{
    public class DCMenuLogRepository : Repository
    {
        /// <summary>
        /// Set on the first read of Instance and returned on every later read.
        /// </summary>
        private static DCMenuLogRepository _Instance;

        public static DCMenuLogRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new DCMenuLogRepository();
                return _Instance;
            }
        }

        /// <summary>
        /// Values are bound positionally, so the order of the param.Add calls must match the column
        /// list of the INSERT. Returns true only when Insert returns 1.
        /// </summary>
        public bool Salvar(long IDUsuario, string Page, string Menu, long IDPerfilAcesso, long IDFilial)
        {
            List<object> param = new List<object>();
            param.Add(DralaTra.getInstance().getNextID("DCMENULOG"));
            param.Add(IDUsuario);
            param.Add(Contexto.Instance.DataHoraAtual);
            // Page must not be null, because its Length is read. A page of 100 or more characters
            // keeps only its last 100; for example, 130 characters become Substring(30).
            param.Add(Page.Length < 100 ? Page : Page.Substring(Page.Length - 100));
            param.Add(Menu);
            param.Add(RegraLogin.sessionID);
            param.Add(IDPerfilAcesso);
            param.Add(IDFilial);
            param.Add("M");
            return Insert(
                @"INSERT 
                              INTO DCMENULOG (IDDCMENULOG, 
                                              IDUSUARIO, 
                                              DATAHORA, 
                                              PAGE, 
                                              MENU, 
                                              SESSIONID,
                                              IDPERFILACESSOWEB,
                                              IDFILIAL,
                                              AMBIENTE) 
                            VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)", param.ToArray(), true, true).Equals(1);

        }
    }
}
