/*
 * Loads, saves and deletes ConfiguradorPedidoMultiSelecaoIrrigacao records, passing saves and
 * deletes straight to the generic AbstractDAO methods. The synchronous and asynchronous list
 * methods share one private helper that writes the SELECT and binds its parameter. Each then runs
 * that query on a fresh query object created from the DAO's TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ConfiguradorPedidoMultiSelecaoIrrigacaoDAO : AbstractDAO<ConfiguradorPedidoMultiSelecaoIrrigacao>
    {
        public ConfiguradorPedidoMultiSelecaoIrrigacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(ConfiguradorPedidoMultiSelecaoIrrigacao ConfiguradorPedidoMultiSelecaoIrrigacao) {
            this.SaveChanges(ConfiguradorPedidoMultiSelecaoIrrigacao);
        }

        public void Excluir(long IDConfiguradorPedidoMultiSelecaoIrrigacao)
        {
            this.Remove(IDConfiguradorPedidoMultiSelecaoIrrigacao);
        }

        public List<ConfiguradorPedidoMultiSelecaoIrrigacao> GetListConfiguradorPedidoMultiSelecaoIrrigacao(long IDConfiguradorPedidoMultiSelecao)
        {
            // A new query object is created from this DAO's TransactionDB for each call, and the
            // using block disposes it once the rows have been read.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListConfiguradorPedidoMultiSelecaoIrrigacao(IDConfiguradorPedidoMultiSelecao, oSQL);
                return oSQL.Open<ConfiguradorPedidoMultiSelecaoIrrigacao>();
            }
        }

        public async Task<List<ConfiguradorPedidoMultiSelecaoIrrigacao>> GetListConfiguradorPedidoMultiSelecaoIrrigacaoAsync(long IDConfiguradorPedidoMultiSelecao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListConfiguradorPedidoMultiSelecaoIrrigacao(IDConfiguradorPedidoMultiSelecao, oSQL);
                // The await sits inside the using block so the query stays alive until OpenAsync
                // completes; returning the task without awaiting would dispose the query while the
                // read might still be running.
                return await oSQL.OpenAsync<ConfiguradorPedidoMultiSelecaoIrrigacao>();
            }
        }

        private void PreparaSQLGetListConfiguradorPedidoMultiSelecaoIrrigacao(long IDConfiguradorPedidoMultiSelecao, ISQLQuery oSQL)
        {
            // The alias given to GetStringPersistableAttributes must match the FROM alias CPMSI,
            // because the column list is built for that alias.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("CPMSI")}
                               FROM CONFIGURADORPEDIDOMULTISELECAOIRRIGACAO CPMSI
                               WHERE CPMSI.IDCONFIGURADORPEDIDOMULTISELECAO = @IDCONFIGURADORPEDIDOMULTISELECAO";

            // The ID is bound as a named parameter instead of being written into the SQL text, so
            // this key must match @IDCONFIGURADORPEDIDOMULTISELECAO exactly.
            oSQL.ParamByName["IDCONFIGURADORPEDIDOMULTISELECAO"] = IDConfiguradorPedidoMultiSelecao;
        }
    }
}
