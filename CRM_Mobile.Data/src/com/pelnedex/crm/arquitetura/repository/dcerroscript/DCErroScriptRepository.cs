/*
 * Lists and stores DCERROSCRIPT rows, each pairing a script with its error text. Inserts are
 * tagged with a new key plus the user id and DBID read from the local user record. Deletes go by
 * key through the base Repository.
 */
using com.pelnedex.crm.domain.dcerroscript;
using com.pelnedex.crm.domain.usuario;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM_Mobile.Domain;

namespace com.pelnedex.crm.arquitetura.repository.dcerroscript
{
    public class DCErroScriptRepository:Repository
    {
        #region Singleton
        private static DCErroScriptRepository _Instance;

        public static DCErroScriptRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new DCErroScriptRepository();
                }
                return _Instance;
            }
        }
        #endregion

        /// <summary>
        /// Reads every row with no filter and no parameters.
        /// </summary>
        public List<DCErroScript> findDCErroScript()
        {
            string cmd;
            object[] parms;

            cmd = @"SELECT IDDCERROSCRIPT, SCRIPT, ERRO FROM DCERROSCRIPT";
            parms = null;

            return this.Select<DCErroScript>(cmd, parms);
        }

        /// <summary>
        /// Returns null in three cases: the id generator gives 0, no local user is found, or
        /// anything inside throws, since the exception is swallowed. Otherwise it returns Insert's
        /// result.
        /// </summary>
        public decimal? insertDCErroScript(DCErroScript dcErroScript)
        {
            long idDCErroScript;
            Usuario usuario;
            string cmd;
            object[] parms;

            try
            {
                idDCErroScript = DralaTra.getInstance().getNextID("DCERROSCRIPT");

                if (idDCErroScript.Equals(0))
                {
                    return null;
                }
                else
                {
                    // The user id and DBID stored with the error come from this record, not from
                    // the passed DCErroScript.
                    usuario = UsuarioRepository.Instance.findUsuarioDaBase();

                    if (usuario == null)
                    {
                        return null;
                    }

                    cmd = @"INSERT INTO DCERROSCRIPT 
                                 (IDDCERROSCRIPT, IDUSUARIO, DBID, SCRIPT, ERRO, DATAHORA) 
                             VALUES  (?, ?, ?, ?, ?, ?) ";
                    // The order must match the column list: key, user, DBID, script, error, and
                    // then the current time from Contexto.
                    parms = new object[]
                    {
                        idDCErroScript,
                        usuario.idUsuario,
                        usuario.dbid,
                        dcErroScript.script,
                        dcErroScript.erro,
                        Contexto.Instance.DataHoraAtual
                    };
                    return Insert(cmd, parms);
                }
            }
            catch (Exception ex)
            {                
                return null;
            }
        }

        /// <summary>
        /// Removes the single row whose IDDCERROSCRIPT equals the given id, using the base Delete.
        /// </summary>
        public bool? deleteDCErroScript(long idDCErroScript)
        {
            return Delete("DCERROSCRIPT", "IDDCERROSCRIPT", idDCErroScript);
        }
    }
}
