/*
 * Feeds the email sending queue and records mail errors. Pending ServiceEmail rows are read by a
 * query here and saved back through the base class. Failures are written to DCERROMAIL with a
 * direct INSERT.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ServiceEmailDAO : AbstractDAO<ServiceEmail>
    {
        #region Construtores
        public ServiceEmailDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }
        #endregion
        /// <summary>
        /// Pending means not yet sent and fewer than three attempts: a row with TENTATIVAS 2 is
        /// still returned, while one with 3 drops out. The newest DATAHORA comes first.
        /// </summary>
        public async Task<List<ServiceEmail>> GetEmailsPendentes()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM SERVICEEMAIL 
                               WHERE ENVIADO = 0
                                 AND TENTATIVAS < 3
                               ORDER BY DATAHORA DESC";

                return await oSQL.OpenAsync<ServiceEmail>();
            }
        }
        public void Salvar(ServiceEmail ServiceEmail)
        {
            SaveChanges(ServiceEmail);
        }
        public async Task SalvarAsync(ServiceEmail ServiceEmail)
        {
            await SaveChangesAsync(ServiceEmail);
        }
        /// <summary>
        /// Inserts one DCERROMAIL row using the id supplied by the caller; no id is generated here.
        /// Returns true only when ExecSQL reports exactly 1, and false for any other count.
        /// </summary>
        public bool SalvarDCErroMail(long IDDCErroMail, string Modulo, DateTime DataHora, string Erro, string Exception, string Stacktrace, string ConfiguracoesUtilizadas)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"INSERT INTO DCERROMAIL(IDDCERROMAIL, DATAHORA, ERRO, EXCEPTION, STACKTRACE, MODULO, CONFIGURACOESUTILIZADAS) VALUES (@IDDCERROMAIL, @DATAHORA, @ERRO, @EXCEPTION, @STACKTRACE, @MODULO, @CONFIGURACOESUTILIZADAS)";
                oSQL.ParamByName["IDDCERROMAIL"] = IDDCErroMail;
                oSQL.ParamByName["DATAHORA"] = DataHora;
                oSQL.ParamByName["ERRO"] = Erro;
                oSQL.ParamByName["EXCEPTION"] = Exception;
                oSQL.ParamByName["STACKTRACE"] = Stacktrace;
                oSQL.ParamByName["MODULO"] = Modulo;
                oSQL.ParamByName["CONFIGURACOESUTILIZADAS"] = ConfiguracoesUtilizadas;

                return oSQL.ExecSQL() == 1;
            }
        }
   }
}
