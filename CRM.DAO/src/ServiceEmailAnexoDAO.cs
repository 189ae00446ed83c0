/*
 * Saves ServiceEmailAnexo records through the base SaveChanges, in sync or async form, and loads
 * all attachments of one ServiceEmail.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ServiceEmailAnexoDAO : AbstractDAO<ServiceEmailAnexo>
    {
        #region Construtores
        public ServiceEmailAnexoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }
        #endregion
        public void Salvar(ServiceEmailAnexo ServiceEmailAnexo)
        {
            SaveChanges(ServiceEmailAnexo);
        }
        public async Task SalvarAsync(ServiceEmailAnexo ServiceEmailAnexo)
        {
            await SaveChangesAsync(ServiceEmailAnexo);
        }
        /// <summary>
        /// Matches on IDSERVICEEMAIL through a bound parameter and returns every attachment of that
        /// email. There is no ORDER BY, so the attachments come in whatever order the database
        /// gives.
        /// </summary>
        public List<ServiceEmailAnexo> GetListPorServiceEmail(long IDServiceEmail)
        { 
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM SERVICEEMAILANEXO
                               WHERE IDSERVICEEMAIL = @IDSERVICEEMAIL";
                oSQL.ParamByName["IDSERVICEEMAIL"] = IDServiceEmail;

                return oSQL.Open<ServiceEmailAnexo>();
            }
        }
    }
}
