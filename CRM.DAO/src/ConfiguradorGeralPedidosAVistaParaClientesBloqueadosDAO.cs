/*
 * Saves ConfiguradorGeralPedidosAVistaParaClientesBloqueados rows through the inherited
 * SaveChanges. It reads all rows of one configurator, synchronously or awaited, using the same SQL
 * on a query object bound to TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorGeralPedidosAVistaParaClientesBloqueadosDAO : AbstractDAO<ConfiguradorGeralPedidosAVistaParaClientesBloqueados>
    {
        public ConfiguradorGeralPedidosAVistaParaClientesBloqueadosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public void Salvar(ConfiguradorGeralPedidosAVistaParaClientesBloqueados ConfiguradorGeralPedidosAVistaParaClientesBloqueados)
        {
            SaveChanges(ConfiguradorGeralPedidosAVistaParaClientesBloqueados);
        }

        /// <summary>
        /// Filters only on IDCONFIGURADORGERALDEPEDIDO under alias CPCB, with no limit, so every
        /// matching row is returned.
        /// </summary>
        public List<ConfiguradorGeralPedidosAVistaParaClientesBloqueados> GetListByIDConfiguradorGeralDePedido(long IDConfiguradorGeralDePedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("CPCB")}
                               FROM CONFIGURADORGERALPEDIDOSAVISTAPARACLIENTESBLOQUEADOS CPCB
                              WHERE CPCB.IDCONFIGURADORGERALDEPEDIDO = @ID";
                oSQL.ParamByName["ID"] = IDConfiguradorGeralDePedido;

                return oSQL.Open<ConfiguradorGeralPedidosAVistaParaClientesBloqueados>();
            }
        }

        /// <summary>
        /// Awaited version of the query above with the same SQL and ID parameter.
        /// </summary>
        public async Task<List<ConfiguradorGeralPedidosAVistaParaClientesBloqueados>> GetListByIDConfiguradorGeralDePedidoAsync(long IDConfiguradorGeralDePedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("CPCB")}
                               FROM CONFIGURADORGERALPEDIDOSAVISTAPARACLIENTESBLOQUEADOS CPCB
                              WHERE CPCB.IDCONFIGURADORGERALDEPEDIDO = @ID";
                oSQL.ParamByName["ID"] = IDConfiguradorGeralDePedido;

                return await oSQL.OpenAsync<ConfiguradorGeralPedidosAVistaParaClientesBloqueados>(false);
            }
        }
    }
}
