/*
 * Reads the order status-history rows flagged for e-mail, with the order, client, consultant,
 * branch and logo details a status message needs, then loads the delivery data and item lines for
 * one order, and clears the flag on a history row. ConsultarEmailsStatusPVPedidoAsync returns only
 * rows whose ENVIAREMAIL is 1, and EmailsStatusPVPedidoUpdateEnviado sets that column to 0. Once a
 * row is marked it drops out of the next pending read. The per-order queries take the IDPVPEDIDO
 * of a pending row. Every method opens its own ISQLQuery on the shared TransactionDB and disposes
 * it before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Works with EntidadeGenerica only to satisfy the base class, because each query maps its rows
    /// straight to a container type.
    /// </summary>
    public class ServiceGerarEmailDAO : AbstractDAO<EntidadeGenerica>
    {
        public ServiceGerarEmailDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB,Controller)
        {
           
        }

        /// <summary>
        /// Lists every history row still waiting for an e-mail, one container per joined row, with
        /// text columns turned from NULL into empty strings by COALESCE.
        /// </summary>
        public async Task<List<ContainerEmailsStatusPVPedido>> ConsultarEmailsStatusPVPedidoAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The inner joins drop any pending row whose order lacks an attendance, user,
                // branch or branch location, or whose user has no USUARIOPARCEIRO link that is
                // open-ended or ends after today. A user with two current links yields the same
                // history row twice. LOGO comes from the consultant's partner group through a LEFT
                // JOIN, so it is NULL when that group has no logo configuration.
                // IDGRUPOEMPRESARIAL is the client's group, not the consultant's.
                oSQL.SQL = @"SELECT  HS.IDPVPEDIDOHISTORICOSITUACAO AS IDPVPEDIDOHISTORICOSITUACAO,
                                      PE.IDPVPEDIDO AS IDPVPEDIDO,
            	                      HS.SITUACAO AS CHAVE, 
                                      COALESCE(PE.CODIGO,'') AS NUMEROPEDIDO, 
            	                      COALESCE(HS.SETOR,'') AS SETOR, 
            	                      COALESCE(HS.SITUACAOERP,'') AS STATUS, 
            	                      COALESCE(U.NOME,'') AS VENDEDOR, 
            	                      COALESCE(PF.DESCRICAO,'') AS EMPRESA, 
            	                      COALESCE(LF.DESCRICAO,'') AS FILIAL, 
            	                      COALESCE(P.EMAIL,'') AS EMAILCLIENTE, 
            	                      COALESCE(P.DESCRICAO,'') AS CLIENTE, 
            	                      COALESCE(LP.EMAIL,'') AS EMAILCLIENTE2, 
            	                      COALESCE(U.EMAIL,'') AS EMAILCONSULTOR, 
            	                      C.LOGO AS LOGO,
            	                      P.IDGRUPOEMPRESARIAL
                              FROM PVPEDIDOHISTORICOSITUACAO HS
                             INNER JOIN PVPEDIDO PE ON PE.IDPVPEDIDO = HS.IDPVPEDIDO 
                             INNER JOIN ATENDIMENTO A USING (IDATENDIMENTO) 
                             INNER JOIN PARCEIRO P ON A.IDPARCEIRO = P.IDPARCEIRO 
                              LEFT JOIN LOCAL LP ON A.IDLOCAL = LP.IDLOCAL 
                             INNER JOIN USUARIO U ON A.IDUSUARIO = U.IDUSUARIO 
                             INNER JOIN USUARIOPARCEIRO UP ON U.IDUSUARIO = UP.IDUSUARIO 
                                                          AND (UP.DATAFIMVIGENCIA IS NULL OR UP.DATAFIMVIGENCIA > CURRENT_DATE) 
                             INNER JOIN PARCEIRO PU ON PU.IDPARCEIRO = UP.IDPARCEIRO 
                              LEFT JOIN CONFIGURACOES_LOGO C ON PU.IDGRUPOEMPRESARIAL = C.IDGRUPOEMPRESARIAL 
                             INNER JOIN FILIAL F ON F.IDFILIAL = A.IDFILIAL 
                             INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL 
                             INNER JOIN PARCEIRO PF ON PF.IDPARCEIRO = F.IDPARCEIRO 
                             WHERE  HS.ENVIAREMAIL = 1";
                return await oSQL.OpenAsync<ContainerEmailsStatusPVPedido>();
            }
        }

        /// <summary>
        /// Returns the newest history row of one order together with an invoice number and a
        /// delivery-date text, or the default value when the order has no history or items.
        /// </summary>
        public async Task<ContainerDadosPedidoAtendido> ConsultarEmailsStatusPVPedidoDadosPedidoAsync(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // DATAMOVIMENTO takes the date of the latest history row whose SITUACAOERP equals
                // FATURADO, ignoring case. DIASADICIONAIS turns the state of the billing location
                // into a count of business days, with 0 for any state not listed. PRAZOENTREGA
                // counts that many weekdays after the invoice date. For example, an order invoiced
                // on a Friday in SP has 2 days, so the series starts on Saturday, skips Saturday
                // and Sunday, and returns Tuesday. The window of DIAS*2+5 days always holds enough
                // weekdays. With 0 days, no row number matches and the result is NULL. The final
                // ORDER BY and LIMIT keep the newest history row and its newest invoice, with
                // items that have no invoice sorted last.
                oSQL.SQL = @"WITH DATAMOVIMENTO AS (
	                            SELECT IDPVPEDIDO,DATE(DATAHORAMOVIMENTO) AS DATAHORAMOVIMENTO
		                            FROM PVPEDIDOHISTORICOSITUACAO 
		                            WHERE IDPVPEDIDO = @IDPVPEDIDO AND SITUACAOERP ilike 'FATURADO' 
		                            ORDER BY IDPVPEDIDOHISTORICOSITUACAO DESC 
		                            LIMIT 1),
                                 DIASADICIONAIS AS (
	                            SELECT P.IDPVPEDIDO,F.SIGLA,
				                            CASE WHEN F.SIGLA IN ('SP') THEN 2
				                             WHEN F.SIGLA IN ('GO','MG','MS','PR','SC','DF') THEN 3
				                             WHEN F.SIGLA IN ('BA','ES','MT','RJ','RS','TO','PY') THEN 4
				                             WHEN F.SIGLA IN ('PI','SE') THEN 5
				                             WHEN F.SIGLA IN ('MA','CE','PA','PE','RN','AL','PB') THEN 6
				                            ELSE 0 END AS DIAS
		                            FROM PVPEDIDO P
		                            INNER JOIN LOCAL L ON P.IDLOCALFATURAMENTO = L.IDLOCAL
		                            INNER JOIN CIDADE C ON L.IDCIDADE = C.IDCIDADE
		                            INNER JOIN UNIDADEFEDERATIVA F ON C.IDUNIDADEFEDERATIVA = F.IDUNIDADEFEDERATIVA
		                            WHERE P.IDPVPEDIDO = @IDPVPEDIDO
	                            LIMIT 1
                                 )
		
                            SELECT HS.IDPVPEDIDOHISTORICOSITUACAO AS IDPVPEDIDOHISTORICOSITUACAO,
                                   COALESCE(NF.NUMERONOTAFISCAL,'') AS NF,
                                   COALESCE(HS.OBSERVACAO,'') AS OBSERVACAO,
                                   CASE
                                     WHEN (P.PVFRETETIPO = 1 AND DM.DATAHORAMOVIMENTO IS NOT NULL) THEN TO_CHAR(
					                    (select d
					                        from (
						                    select d::date, row_number() over (order by d)
						                    from generate_series(DM.DATAHORAMOVIMENTO + 1, DM.DATAHORAMOVIMENTO + D.DIAS* 2+ 5, '1d') d
						                    where 
						                        extract('dow' from d) not in (0, 6) 
						                    ) s
					                        where row_number = D.DIAS)
                                        , 'DD/MM/YYYY')
                                     WHEN (P.PVFRETETIPO = 1 AND DM.DATAHORAMOVIMENTO IS NULL) THEN ''
                                     ELSE 'Disponível para retirar na Evnonix'
                                   END AS PRAZOENTREGA,
                                   CASE
                                     WHEN (P.CODIGO IS NULL) THEN ''
                                     ELSE P.CODIGO
                                   END AS NUMEROPEDIDO
                              FROM PVPEDIDOHISTORICOSITUACAO HS
                             INNER JOIN PVPEDIDO P ON P.IDPVPEDIDO = HS.IDPVPEDIDO
                             INNER JOIN PVPEDIDOITEM I ON P.IDPVPEDIDO = I.IDPVPEDIDO
                             LEFT JOIN PVPEDIDOITEMNOTAFISCAL NF ON I.IDPVPEDIDOITEM = NF.IDPVPEDIDOITEM
                             LEFT JOIN DATAMOVIMENTO DM on P.IDPVPEDIDO = DM.IDPVPEDIDO
                             LEFT JOIN DIASADICIONAIS D on P.IDPVPEDIDO = D.IDPVPEDIDO
                             WHERE P.IDPVPEDIDO = @IDPVPEDIDO
                             ORDER BY HS.IDPVPEDIDOHISTORICOSITUACAO DESC, NF.IDPVPEDIDOITEMNOTAFISCAL DESC NULLS LAST
                             LIMIT 1";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                // Takes one row at most, because the query already keeps only a single row.
                return await oSQL.OpenFirstOrDefaultAsync<ContainerDadosPedidoAtendido>();
            }
        }

        /// <summary>
        /// Returns one line per invoice row of the order, so an item billed on two invoices appears
        /// twice and an item with no invoice is left out.
        /// </summary>
        public async Task<List<ContainerItensPedido>> ConsultarEmailsStatusPVPedidoItensPedidoAtendidoAsync(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The value comes from the invoiced unit price times the quantity, rounded to
                // NUMERIC(18,5). For example, 10.5 × 3 gives 31.50000.
                oSQL.SQL = @"SELECT P.DESCRICAO, 
                                  COALESCE(IPA.NUMERONOTAFISCAL,'') AS NUMERONOTAFISCAL,                                  
            	                  IPA.valorunitario AS VALORUNITARIO, 
            	                  IPA.QUANTIDADE AS QUANTIDADE, 
            	                  CAST(IPA.valorunitario * IPA.QUANTIDADE AS NUMERIC(18,5)) AS VALORTOTAL 
                          FROM pvpedidoitemnotafiscal IPA 
                          INNER JOIN PVPEDIDOITEM I ON IPA.IDPVPEDIDOITEM = I.IDPVPEDIDOITEM
                         INNER JOIN PRODUTO P ON P.IDPRODUTO = I.IDPRODUTO 
                         INNER JOIN PVPEDIDO PA ON PA.IDPVPEDIDO = I.IDPVPEDIDO 
                         WHERE PA.IDPVPEDIDO = @IDPVPEDIDO 
                           --AND PA.ATENDIDO = 1";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                return await oSQL.OpenAsync<ContainerItensPedido>();
            }
        }

        /// <summary>
        /// Returns the order's item lines at their net unit price, with no invoice data and whether
        /// or not anything was billed.
        /// </summary>
        public async Task<List<ContainerItensPedido>> ConsultarEmailsStatusPVPedidoItensPedidoAsync(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"sELECT P.DESCRICAO, 
            	                  I.valorunitarioliquido AS VALORUNITARIO, 
            	                  I.QUANTIDADE AS QUANTIDADE, 
            	                  CAST(I.VALORUNITARIOLIQUIDO * I.QUANTIDADE AS NUMERIC(18,5)) AS VALORTOTAL 
                          FROM PVPEDIDOITEM I 
                         INNER JOIN PRODUTO P ON P.IDPRODUTO = I.IDPRODUTO 
                         WHERE I.IDPVPEDIDO = @IDPVPEDIDO";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                return await oSQL.OpenAsync<ContainerItensPedido>();
            }
        }

        /// <summary>
        /// Clears ENVIAREMAIL on one history row so ConsultarEmailsStatusPVPedidoAsync stops
        /// returning it. This call is synchronous and gives back no count of affected rows.
        /// </summary>
        public void EmailsStatusPVPedidoUpdateEnviado(long IDPVPedidoHistoricoSituacao)
        {
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSql.SQL = "UPDATE PVPEDIDOHISTORICOSITUACAO SET ENVIAREMAIL = 0 WHERE IDPVPEDIDOHISTORICOSITUACAO = @IDPVPEDIDOHISTORICOSITUACAO";
                oSql.ParamByName["IDPVPEDIDOHISTORICOSITUACAO"] = IDPVPedidoHistoricoSituacao;
                oSql.ExecSQL();
            }
        }
    }
}
