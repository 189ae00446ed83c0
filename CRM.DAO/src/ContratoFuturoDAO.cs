using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	///<summary>
	///Classe responsável pela lógica de persistência e reconstituição dos dados da Entidade ContratoFuturo.
	///</summary>
	public class ContratoFuturoDAO : AbstractDAO<ContratoFuturo>
	{

        public ContratoFuturoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }


        /// <summary>
        /// Prepara a consulta para obter os ContratoFuturos de acordo com o predicado
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDContrato = null, bool? ApenasVigentes = null)
		{
			oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM CONTRATOFUTURO
                           WHERE 1 = 1 ";

			if (IDContrato.HasValue)
			{
				oSQL.SQL += " AND IDCONTRATO = @IDCONTRATO ";
				oSQL.ParamByName["IDCONTRATO"] = IDContrato;
			}

			// Only HasValue is checked, so any non-null ApenasVigentes, false included, applies
			// the date filter.
			if (ApenasVigentes.HasValue)
				oSQL.SQL += " AND (DATAHORAINICIOVIGENCIA <= CURRENT_TIMESTAMP AND COALESCE(DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP) >= CURRENT_TIMESTAMP) ";
		}

        /// <summary>
        /// Obtem uma lista de ContratoFuturos
        /// </summary>
        public List<ContratoFuturo> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGet(oSQL);
                return oSQL.Open<ContratoFuturo>();
            }
        }

        /// <summary>
        /// Obtem uma lista de ContratoFuturos
        /// </summary>
        public async Task<List<ContratoFuturo>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<ContratoFuturo>(false);
            }
        }

        /// <summary>
        /// Obtem a lista de todos os Contratos Futuros Vigentes
        /// </summary>
        /// <returns>Lista de ContratoFuturo</returns>
        public List<ContratoFuturo> GetListVigentes()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGet(oSQL, ApenasVigentes: true);
                return oSQL.Open<ContratoFuturo>();
            }
        }

        /// <summary>
        /// Obtem a lista de todos os Contratos Futuros Vigentes
        /// </summary>
        /// <returns>Lista de ContratoFuturo</returns>
        public async Task<List<ContratoFuturo>> GetListVigentesAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGet(oSQL, ApenasVigentes: true);
                return await oSQL.OpenAsync<ContratoFuturo>(false);
            }
        }


        /// <summary>
        /// Without an ORDER BY, if the contract has several futures contracts, which one is
        /// returned is unspecified. No date check is applied. Returns null when none exist.
        /// </summary>
        public ContratoFuturo GetPorContrato(long IDContrato)
        {
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
				PreparaSQLGet(oSQL, IDContrato: IDContrato);
				return oSQL.OpenFirstOrDefault<ContratoFuturo>();
			}
		}

		///<summary>
		///Obtem o primeiro ContratoFuturo do Contrato
		///</summary>
		///<param name="IDContrato"></param>
		///<returns></returns>
		public async Task<ContratoFuturo> GetPorContratoAsync(long IDContrato)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
				PreparaSQLGet(oSQL, IDContrato: IDContrato);
				return await oSQL.OpenFirstOrDefaultAsync<ContratoFuturo>(false);
			}
		}

		///<summary>
		///Obtem o primeiro ContratoFuturo vigente do fluxo de atividade
		///</summary>
		///<param name="IDFluxoDeAtividade"></param>
		///<returns></returns>
		public ContratoFuturo GetPorFluxoDeAtividade(long IDFluxoDeAtividade)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
                        {
				// SELECT * relies on the table's column names matching what Open maps into
				// ContratoFuturo. The date rule is the same as ApenasVigentes in PreparaSQLGet.
				oSQL.SQL = @"SELECT * FROM CONTRATOFUTURO 
                              WHERE IDFLUXODEATIVIDADE = (@IDFLUXODEATIVIDADE)
                              AND (DATAHORAINICIOVIGENCIA <= CURRENT_TIMESTAMP AND COALESCE(DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP) >= CURRENT_TIMESTAMP)";

				oSQL.ParamByName["IDFLUXODEATIVIDADE"] = IDFluxoDeAtividade;

				return oSQL.OpenFirstOrDefault<ContratoFuturo>();
                        }
		}


		/// <summary>
		/// Salva as alterações de um ContratoFuturo
		/// </summary>
		/// <param name="ContratoFuturo"></param>
		public void Salvar(ContratoFuturo ContratoFuturo)
		{
			SaveChanges(ContratoFuturo);
		}

		/// <summary>
		/// Salva as alterações de um ContratoFuturo
		/// </summary>
		/// <param name="ContratoFuturo"></param>
		public async Task SalvarAsync(ContratoFuturo ContratoFuturo)
		{
			await SaveChangesAsync(ContratoFuturo);
		}
	}
}
