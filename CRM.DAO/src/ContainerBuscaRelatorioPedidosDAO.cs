/*
 * Fills an order selector for the orders report. Each PVPEDIDO row becomes a key/value pair whose
 * key is the order ID and whose value joins the order code, the registration date as DD/MM/YYYY
 * and the partner name with ' | '. Filters taken from one container are appended to a WHERE 1 = 1
 * base, while a second container supplies only the branches the user may see. Unlike the other
 * searches, it runs synchronously through Open.
 */
using System.Collections.Generic;
using System.Linq;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.DAO.dao;

namespace CRM.DAO.dao{ 
    public class ContainerBuscaRelatorioPedidosDAO : AbstractDAO<ContainerBuscaRelatorioPedidos> {

        public ContainerBuscaRelatorioPedidosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// ContainerBuscarIDsFilail is read only for IDsFiliaisUsuario. An empty array adds no
        /// branch restriction, and every null filter in ContainerBusca is skipped.
        /// </summary>
        public List<EntidadeGenerica> GetSeletorPedido(ContainerBuscaRelatorioPedidos ContainerBusca, ContainerBuscaRelatorioPedidos ContainerBuscarIDsFilail) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"
                            SELECT 
	                            PVP.IDPVPEDIDO AS CHAVE,
	                            PVP.CODIGO || ' | ' || TO_CHAR(PVP.DATAHORACADASTRO, 'DD/MM/YYYY') || ' | ' || P.NOME AS VALOR
                            FROM PVPEDIDO PVP
                            INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PVP.IDPARCEIRO
                            WHERE 1 = 1 ";

                if (ContainerBuscarIDsFilail.IDsFiliaisUsuario.Length > 0)
                {
                    oSQL.SQL += @" AND PVP.IDFILIAL IN (" + string.Join(",", ContainerBuscarIDsFilail.IDsFiliaisUsuario) + ") ";
                }

                if (ContainerBusca.DataInicio != null)
                {
                    // Dates are bound as text from ToString() and cast to DATE by the database.
                    // Both bounds are therefore inclusive whole days, whatever the time part.
                    oSQL.SQL += @" AND PVP.DATAHORACADASTRO::DATE >= @DATAINICIO::DATE ";
                    oSQL.ParamByName["DATAINICIO"] = ContainerBusca.DataInicio.Value.ToString();
                }

                if (ContainerBusca.DataFim != null)
                {
                    oSQL.SQL += @" AND PVP.DATAHORACADASTRO::DATE <= @DATAFIM::DATE ";
                    oSQL.ParamByName["DATAFIM"] = ContainerBusca.DataFim.Value.ToString();
                }

                if (ContainerBusca.IDFilial != null)
                {
                    oSQL.SQL += @" AND PVP.IDFILIAL = @IDFILIAL ";
                    oSQL.ParamByName["IDFILIAL"] = ContainerBusca.IDFilial.Value;
                }

                if (ContainerBusca.IDParceiro != null)
                {
                    oSQL.SQL += @" AND PVP.IDPARCEIRO = @IDPARCEIRO ";
                    oSQL.ParamByName["IDPARCEIRO"] = ContainerBusca.IDParceiro.Value;
                }

                if(ContainerBusca.IDProfissional != null)
                {
                    oSQL.SQL += @" AND PVP.IDUSUARIOCADASTRO = @IDPROFISSIONAL ";
                    oSQL.ParamByName["IDPROFISSIONAL"] = ContainerBusca.IDProfissional.Value;
                }

                if(ContainerBusca.StatusPedido != null)
                {
                    // A Chave of -1 selects the combined set of situations 3, 1, 2 and 7. Any
                    // other Chave filters on that single situation through a bound parameter.
                    if ((int)ContainerBusca.StatusPedido.Chave != -1)
                    {
                        oSQL.SQL += @" AND PVP.SITUACAO = @SITUACAO ";
                        oSQL.ParamByName["SITUACAO"] = ContainerBusca.StatusPedido.Chave;
                    }
                    else
                    {
                        oSQL.SQL += @" AND PVP.SITUACAO IN (" + string.Join(",", new int[] { 3, 1, 2, 7 }) + ") ";
                    }
                }

                return oSQL.Open<EntidadeGenerica>();
            }
        }
    }
}
