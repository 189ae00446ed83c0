/*
 * Reads saved multi-selection orders from PEDIDOMULTISELECAO. One query returns the IDs of a
 * partner's saves. The others list recent saves with partner, negotiation type, branch and item
 * total. The parameterless list keeps only the current user's saves and those without a user, from
 * the last 48 hours. The overload filters by ATENDIMENTO instead, or not at all.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;
using static CRM.Entidades.container.ContainerBuscaMultiSelecaoSalvo;

namespace CRM.DAO.dao
{
    public class PedidoMultiSelecaoDAO : AbstractDAO<Pedidomultiselecao>
    {
        public PedidoMultiSelecaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// The partner is reached through the order's ATENDIMENTO, and only IDPEDIDOMULTISELECAO is
        /// selected.
        /// </summary>
        public async Task<List<Pedidomultiselecao>> GetPedidosMultiSelecaoPorParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 
	                            IDPEDIDOMULTISELECAO
                            FROM 
                                PEDIDOMULTISELECAO P
                            INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = P.IDATENDIMENTO
                            WHERE A.IDPARCEIRO = @IDPARCEIRO;";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return await oSQL.OpenAsync<Pedidomultiselecao>();
            }
        }

        /// <summary>
        /// Keeps saves from the last 48 hours whose IDUSUARIO equals the user ID in
        /// Contexto.Instance or is null. A null works because COALESCE turns it into -1, which is
        /// in the IN list. Results come newest first, at most 10.
        /// </summary>
        public async Task<List<ContainerBuscaMultiSelecaoSalvo>> GetListUltimosPedidosSalvos()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // VALOR sums, over the order's items, (net unit price minus discount) times
                // quantity. One item at 10 with discount 2 and quantity 3 adds 24, and an order
                // with no items gets a null VALOR. Partner and negotiation type are left joins and
                // may come back null. A save with no matching branch or branch location is
                // dropped.
                oSQL.SQL = @"SELECT 
	                        PMS.IDPEDIDOMULTISELECAO,
                                PMS.DATACADASTRO,
                                P.DESCRICAO AS PARCEIRO,
                                TN.DESCRICAO AS TIPONEGOCIACAO,
                                L.DESCRICAO AS FILIAL,
                                (SELECT SUM((I.VALORLIQUIDOUNITARIO - I.VALORDESCONTO) * I.QUANTIDADE) FROM ITEMPEDIDOMULTISELECAO I WHERE I.IDPEDIDOMULTISELECAO = PMS.IDPEDIDOMULTISELECAO) AS VALOR
                            FROM 
                                PEDIDOMULTISELECAO PMS                        
                            LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = PMS.PEDIDPARCEIROATENDIMENTO
                            LEFT JOIN TIPONEGOCIACAO TN ON TN.IDTIPONEGOCIACAO = PMS.PEDIDTIPONEGOCIACAO
                            INNER JOIN FILIAL F ON F.IDFILIAL = PMS.PEDIDFILIAL
			                INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                            WHERE PMS.DATACADASTRO >= NOW() - INTERVAL '48 HOURS' AND COALESCE(PMS.IDUSUARIO, -1) IN (@IDUSUARIO, -1)
                            ORDER BY PMS.DATACADASTRO DESC LIMIT 10";
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                return await oSQL.OpenAsync<ContainerBuscaMultiSelecaoSalvo>();
            }
        }

        /// <summary>
        /// An IDAtendimento of -1 removes the WHERE clause, listing saves of every attendance and
        /// user with no time window. Passing limit as false removes the 10-row cap.
        /// </summary>
        public async Task<List<ContainerBuscaMultiSelecaoSalvo>> GetListUltimosPedidosSalvos(long IDAtendimento, bool limit = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string sqlLimit = limit ? " LIMIT 10" : "";
                string sqlWhere = IDAtendimento != -1 ? " WHERE PMS.IDATENDIMENTO = @IDATENDIMENTO" : "";

                oSQL.SQL = @"SELECT 
	                        PMS.IDPEDIDOMULTISELECAO,
                                PMS.DATACADASTRO,
                                P.DESCRICAO AS PARCEIRO,
                                TN.DESCRICAO AS TIPONEGOCIACAO,
                                L.DESCRICAO AS FILIAL,
                                (SELECT SUM((I.VALORLIQUIDOUNITARIO - I.VALORDESCONTO) * I.QUANTIDADE) FROM ITEMPEDIDOMULTISELECAO I WHERE I.IDPEDIDOMULTISELECAO = PMS.IDPEDIDOMULTISELECAO) AS VALOR
                            FROM 
                                PEDIDOMULTISELECAO PMS                        
                            LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = PMS.PEDIDPARCEIROATENDIMENTO
                            LEFT JOIN TIPONEGOCIACAO TN ON TN.IDTIPONEGOCIACAO = PMS.PEDIDTIPONEGOCIACAO
                            INNER JOIN FILIAL F ON F.IDFILIAL = PMS.PEDIDFILIAL
			                INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                            " + sqlWhere + @"
                            ORDER BY PMS.DATACADASTRO DESC " + sqlLimit;

                // The parameter is set only when the text actually contains @IDATENDIMENTO.
                if (IDAtendimento != -1)
                    oSQL.ParamByName["IDATENDIMENTO"] = IDAtendimento;

                return await oSQL.OpenAsync<ContainerBuscaMultiSelecaoSalvo>();
            }
        }
    }
}
