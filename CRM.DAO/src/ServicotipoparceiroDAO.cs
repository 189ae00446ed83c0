/*
 * Reads Servicotipoparceiro rows, either by key through the inherited GetGeneric methods or as the
 * full list linked to one service through a query with the bound parameter @IDSERVICO, in sync and
 * async forms.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using Contexto = CRM.DAO.Contexto;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ServicotipoparceiroDAO : AbstractDAO<Servicotipoparceiro>
	{		
		public ServicotipoparceiroDAO( ITransactionDB TransactionDB = null, DralaTraController Controller = null ) : base(TransactionDB, Controller)
		{ }
		   
        #region Get
		public Servicotipoparceiro Get(long IDServicotipoparceiro)
        {
			return this.GetGeneric(IDServicotipoparceiro);
        }

        public async Task< Servicotipoparceiro> GetAsync(long IDServicotipoparceiro)
        {
			return await this.GetGenericAsync(IDServicotipoparceiro);
        }

        /// <summary>
        /// Returns every SERVICOTIPOPARCEIRO row for IDServico. GetListByIDServicoAsync sends the
        /// same SQL, so the two give the same rows only while they are edited together.
        /// </summary>
        public List<Servicotipoparceiro> GetListByIDServico(long IDServico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes()}
                               FROM SERVICOTIPOPARCEIRO                             
                               WHERE IDSERVICO = @IDSERVICO";

                oSQL.ParamByName["IDSERVICO"] = IDServico;

                return oSQL.Open<Servicotipoparceiro>();
            }
        }

        public async Task<List<Servicotipoparceiro>> GetListByIDServicoAsync(long IDServico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes()}
                               FROM SERVICOTIPOPARCEIRO                             
                               WHERE IDSERVICO = @IDSERVICO";

                oSQL.ParamByName["IDSERVICO"] = IDServico;

                return await oSQL.OpenAsync<Servicotipoparceiro>();
            }
        }
        #endregion
    }
}
