/*
 * Reads ServicoProduto rows for one or several services, optionally limited to those in force
 * today. The sync and async methods share two private builders, GetSQLGetListByIDServico and
 * GetSQLGetListByIDsServico, which write the SQL into a query the caller has already created. The
 * single-ID builder also binds @IDSERVICO. The caller then runs Open, OpenAsync or
 * OpenFirstOrDefaultAsync and disposes the query. Lookups by key go through the inherited
 * GetGeneric methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using Contexto = CRM.DAO.Contexto;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ServicoProdutoDAO : AbstractDAO<ServicoProduto>
	{		
		public ServicoProdutoDAO( ITransactionDB TransactionDB = null, DralaTraController Controller = null ) : base(TransactionDB, Controller)
		{ }
		   
        #region Get
		public ServicoProduto Get(long IDServicoProduto)
        {
			return this.GetGeneric(IDServicoProduto);
        }

        public async Task< ServicoProduto> GetAsync(long IDServicoProduto)
        {
			return await this.GetGenericAsync(IDServicoProduto);
        }

        /// <summary>
        /// Vigente defaults to false here, so a plain call returns every product of the service
        /// regardless of its validity dates.
        /// </summary>
        public List<ServicoProduto> GetListByIDServico(long IDServico, bool Vigente = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.GetSQLGetListByIDServico(oSQL, IDServico, Vigente);

                return oSQL.Open<ServicoProduto>();
            }
        }

        public async Task<List<ServicoProduto>> GetListByIDServicoAsync(long IDServico, bool Vigente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.GetSQLGetListByIDServico(oSQL, IDServico, Vigente);

                return await oSQL.OpenAsync<ServicoProduto>();
            }
        }

        /// <summary>
        /// Must run before the query is opened, since it sets both the SQL text and the IDSERVICO
        /// parameter on the caller's oSQL. With Vigente set, a row counts as current when today's
        /// date falls between its start day and its end day. A null end is read as today, so
        /// open-ended rows stay current; a null start makes BETWEEN unknown, and the row is
        /// dropped.
        /// </summary>
        private void GetSQLGetListByIDServico(ISQLQuery oSQL,long IDServico, bool Vigente)
        {
            string vigenciaFilter = string.Empty;

            if (Vigente)
            {
                vigenciaFilter = " AND DATE(CURRENT_DATE) BETWEEN DATE(SERVICOPRODUTO.DATAINICIOVIGENCIA) AND DATE(COALESCE(SERVICOPRODUTO.DATAFIMVIGENCIA, CURRENT_DATE))";
            }    

            oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes()}
                               FROM SERVICOPRODUTO                             
                               WHERE IDSERVICO = @IDSERVICO
                                {vigenciaFilter}";

            oSQL.ParamByName["IDSERVICO"] = IDServico;
        }

        public List<ServicoProduto> GetListByIDsServico(List<long> IdsServico, bool Vigente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.GetSQLGetListByIDsServico(oSQL, IdsServico, Vigente);

                return oSQL.Open<ServicoProduto>();
            }
        }

        /// <summary>
        /// Pega a lista de produtos por Ids de Serviço.<br></br>
        /// Vigente filtra apenas os produtos vigentes
        /// </summary>
        public async Task<List<ServicoProduto>> GetListByIDsServicoAsync(List<long> IdsServico, bool Vigente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.GetSQLGetListByIDsServico(oSQL, IdsServico, Vigente);

                return await oSQL.OpenAsync<ServicoProduto>();
            }
        }

        /// <summary>
        /// Applies the same Vigente filter as the single-ID builder, but the IDs are inlined: [4,
        /// 9] yields IN (4,9). No parameter is set, and the list must not be empty.
        /// </summary>
        private void GetSQLGetListByIDsServico(ISQLQuery oSQL, List<long> IdsServico, bool Vigente)
        {
            string vigenciaFilter = string.Empty;

            if (Vigente)
            {
                vigenciaFilter = " AND DATE(CURRENT_DATE) BETWEEN DATE(SERVICOPRODUTO.DATAINICIOVIGENCIA) AND DATE(COALESCE(SERVICOPRODUTO.DATAFIMVIGENCIA, CURRENT_DATE))";
            }

            oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes()}
                               FROM SERVICOPRODUTO                             
                               WHERE IDSERVICO IN ({string.Join(",", IdsServico)}) 
                                {vigenciaFilter}";
        }

        /// <summary>
        /// Takes the first product row of the service; that row is limited to current ones only
        /// when Vigente is true. With several matches, the row returned follows the database's
        /// order, since the SQL has no ORDER BY.
        /// </summary>
        public async Task<ServicoProduto> GetProdutoVigenteByIDServicoAsync(long IDServico, bool Vigente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.GetSQLGetListByIDServico(oSQL, IDServico, Vigente);

                return await oSQL.OpenFirstOrDefaultAsync<ServicoProduto>();
            }
        }
        #endregion
    }
}
