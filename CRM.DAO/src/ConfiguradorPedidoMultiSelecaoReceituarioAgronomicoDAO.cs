/*
 * Persists and reads ConfiguradorPedidoMultiSelecaoReceituarioAgronomico records on top of
 * AbstractDAO. Writes are single calls to the base SaveChanges and Remove. Reads filter by
 * IDConfiguradorPedidoMultiSelecao and come in two forms, blocking and awaitable. Both forms take
 * their SQL text and bound parameter from the same private helper before the query runs. The query
 * object is created from the DAO's TransactionDB, so reads go through whatever transaction the DAO
 * was built with.
 */
using System;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
	public class ConfiguradorPedidoMultiSelecaoReceituarioAgronomicoDAO : AbstractDAO<ConfiguradorPedidoMultiSelecaoReceituarioAgronomico>
	{

		#region Construtores

		public ConfiguradorPedidoMultiSelecaoReceituarioAgronomicoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
		{
		}

		#endregion

		#region Métodos

		/// <summary>
		/// Recebe um objeto ConfiguradorPedidoMultiSelecaoReceituarioAgronomico para inserir ou atualizar no Banco de Dados
		/// </summary>
		/// <param name="ConfiguradorPedidoMultiSelecaoReceituarioAgronomico">Objeto ConfiguradorPedidoMultiSelecaoReceituarioAgronomico para ser Salvo.</param>
		public void Salvar(ConfiguradorPedidoMultiSelecaoReceituarioAgronomico ConfiguradorPedidoMultiSelecaoReceituarioAgronomico)
		{
			this.SaveChanges(ConfiguradorPedidoMultiSelecaoReceituarioAgronomico);
		}


		/// <summary>
		/// Recebe um objeto ConfiguradorPedidoMultiSelecaoReceituarioAgronomico para excluir do Banco de Dados
		/// </summary>
		/// <param name="IDConfiguradorPedidoMultiSelecaoReceituarioAgronomico">ID do ConfiguradorPedidoMultiSelecaoReceituarioAgronomico que será excluido.</param>
		public void Excluir(long IDConfiguradorPedidoMultiSelecaoReceituarioAgronomico)
		{
			this.Remove(IDConfiguradorPedidoMultiSelecaoReceituarioAgronomico);
		}

		/// <summary>
		/// Retorna uma lista de ConfiguradorPedidoMultiSelecaoReceituarioAgronomico de acordo com o ID do Configurador
		/// </summary>
		/// <param name="IDConfiguradorPedidoMultiSelecao">IDConfiguradorPedidoMultiSelecao que será filtrado.</param>
		/// <returns>Lista de ConfiguradorPedidoMultiSelecaoReceituarioAgronomico</returns>
		public List<ConfiguradorPedidoMultiSelecaoReceituarioAgronomico> GetListConfiguradorPedidoMultiSelecaoReceituarioAgronomico(long IDConfiguradorPedidoMultiSelecao)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{

				// The helper must run before Open, because it is what fills in the SQL text and
				// the parameter on this query object.
				PreparaSQLGetListConfiguradorPedidoMultiSelecaoReceituarioAgronomico(IDConfiguradorPedidoMultiSelecao, oSQL);
				return oSQL.Open<ConfiguradorPedidoMultiSelecaoReceituarioAgronomico>();
			}
		}

        /// <summary>
        /// Async form of the list read above; it returns the same rows, because it uses the same
        /// helper, but awaits OpenAsync instead of blocking on Open.
        /// </summary>
        public async Task<List<ConfiguradorPedidoMultiSelecaoReceituarioAgronomico>> GetListConfiguradorPedidoMultiSelecaoReceituarioAgronomicoAsync(long IDConfiguradorPedidoMultiSelecao)
		{
			// A separate query object is made for each call, so concurrent calls on this DAO do
			// not share SQL text or parameters.
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
                PreparaSQLGetListConfiguradorPedidoMultiSelecaoReceituarioAgronomico(IDConfiguradorPedidoMultiSelecao, oSQL);
                // Awaiting here, inside the using block, delays disposal until the rows are read;
                // if the task were returned unawaited, the query would be disposed early.
                return await oSQL.OpenAsync<ConfiguradorPedidoMultiSelecaoReceituarioAgronomico>();
			}
		}

        /// <summary>
        /// Writes the query into the caller's ISQLQuery instead of returning a string, so the
        /// caller keeps ownership and disposal of the query object.
        /// </summary>
        private void PreparaSQLGetListConfiguradorPedidoMultiSelecaoReceituarioAgronomico(long IDConfiguradorPedidoMultiSelecao, ISQLQuery oSQL)
        {
            // GetStringPersistableAttributes builds the column list for alias CPMSRA, so renaming
            // the alias in FROM alone would break the SELECT.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("CPMSRA")}
                               FROM ConfiguradorPedidoMultiSelecaoReceituarioAgronomico CPMSRA
                               WHERE CPMSRA.IDCONFIGURADORPEDIDOMULTISELECAO = @IDCONFIGURADORPEDIDOMULTISELECAO";

            // The parameter name matches the @IDCONFIGURADORPEDIDOMULTISELECAO placeholder in the
            // WHERE clause; if the two differ, the filter value is never supplied.
            oSQL.ParamByName["IDCONFIGURADORPEDIDOMULTISELECAO"] = IDConfiguradorPedidoMultiSelecao;

        }

        #endregion
    }
}
