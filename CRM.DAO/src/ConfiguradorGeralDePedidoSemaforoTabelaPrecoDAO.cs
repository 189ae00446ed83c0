/*
 * Reads and saves ConfiguradorGeralDePedidoSemaforoTabelaPreco rows for a configurator, selected
 * by two flags that mark product or class-of-product price tables. Both reads use the same SQL,
 * one synchronous and one awaited, each on its own disposable query object bound to TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorGeralDePedidoSemaforoTabelaPrecoDAO : AbstractDAO<ConfiguradorGeralDePedidoSemaforoTabelaPreco>
    {
        public ConfiguradorGeralDePedidoSemaforoTabelaPrecoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public void Salvar(ConfiguradorGeralDePedidoSemaforoTabelaPreco ConfiguradorGeralDePedidoSemaforoTabelaPreco)
        {
            SaveChanges(ConfiguradorGeralDePedidoSemaforoTabelaPreco);
        }

        /// <summary>
        /// COALESCE makes a null ISPRODUTO or ISCLASSEDEPRODUTO count as 0. With the defaults 0 and
        /// 0, only rows whose flags are both null or zero match. IsProduto 1 with IsClasseDeProduto
        /// 0 returns product price tables only. Note that the parameter order is class flag first,
        /// then product flag.
        /// </summary>
        public List<ConfiguradorGeralDePedidoSemaforoTabelaPreco> GetListByIDConfiguradorGeralDePedidoGeral(long IDConfiguradorGeralDePedido, int IsClasseDeProduto = 0, int IsProduto = 0)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGERALDEPEDIDOSEMAFOROTABELAPRECO C
                              WHERE C.IDCONFIGURADORGERALDEPEDIDO = @ID AND COALESCE(ISPRODUTO, 0) = @ISPRODUTO AND COALESCE(ISCLASSEDEPRODUTO, 0) = @ISCLASSEDEPRODUTO";
                oSQL.ParamByName["ID"] = IDConfiguradorGeralDePedido;
                oSQL.ParamByName["ISPRODUTO"] = IsProduto;
                oSQL.ParamByName["ISCLASSEDEPRODUTO"] = IsClasseDeProduto;

                return oSQL.Open<ConfiguradorGeralDePedidoSemaforoTabelaPreco>();
            }
        }

        /// <summary>
        /// Async form of the query above with identical SQL and parameters.
        /// </summary>
        public async Task<List<ConfiguradorGeralDePedidoSemaforoTabelaPreco>> GetListByIDConfiguradorGeralDePedidoGeralAsync(long IDConfiguradorGeralDePedido, int IsClasseDeProduto = 0, int IsProduto = 0)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGERALDEPEDIDOSEMAFOROTABELAPRECO C
                              WHERE C.IDCONFIGURADORGERALDEPEDIDO = @ID AND COALESCE(ISPRODUTO, 0) = @ISPRODUTO AND COALESCE(ISCLASSEDEPRODUTO, 0) = @ISCLASSEDEPRODUTO";
                oSQL.ParamByName["ID"] = IDConfiguradorGeralDePedido;
                oSQL.ParamByName["ISPRODUTO"] = IsProduto;
                oSQL.ParamByName["ISCLASSEDEPRODUTO"] = IsClasseDeProduto;

                return await oSQL.OpenAsync<ConfiguradorGeralDePedidoSemaforoTabelaPreco>(false);
            }
        }
    }
}
