/*
 * Reads veterinary service orders for reports using two raw SQL queries.
 * GetContainerOrdemServicoVeterinariaAsync returns one header row per service call that has an
 * order number, for a given partner and user, with optional branch and date filters. Each header
 * row includes IDATENDIMENTO, and GetListItensOrdemServicoVeterinaria takes that value to load the
 * order's product lines. Both methods open their query on the DAO's TransactionDB and release it
 * when the using block ends.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ContainerConsultaOrdemServicoVeterinariaDAO : AbstractDAO<ContainerConsultaOrdemServicoVeterinaria>
    {
        public ContainerConsultaOrdemServicoVeterinariaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public async Task<List<ContainerConsultaOrdemServicoVeterinaria>> GetContainerOrdemServicoVeterinariaAsync(ContainerConsultaOrdemServicoVeterinariaParam ContainerConsultaOrdemServicoVeterinariaParam)
        {
            // The branch filter is optional. When IDFilial is null the clause is left out and
            // orders from every branch are returned.
            string StrAND_F_IDFILIAL = string.Empty;
            if (ContainerConsultaOrdemServicoVeterinariaParam.IDFilial.HasValue)
            {
                StrAND_F_IDFILIAL = " AND F.IDFILIAL = @IDFILIAL";
            }

            // DATE() drops the time part on both sides, so the range covers whole days. For
            // example, PeriodoInicial on the 1st and PeriodoFinal on the 10th include a call
            // registered at 23:50 on the 10th. Without PeriodoFinal the range has no upper end.
            string strWhereDatas = string.Empty;
            if (ContainerConsultaOrdemServicoVeterinariaParam.PeriodoFinal.HasValue)
            {
                strWhereDatas = " AND DATE(A.DATACADASTRO) BETWEEN DATE(@PERIODOINICIAL) AND DATE(@PERIODOFINAL)";
            }
            else
            {
                strWhereDatas = " AND DATE(A.DATACADASTRO) >= DATE(@PERIODOINICIAL)";
            }
            
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The joins to SERVICOATENDIMENTO and SERVICOPRODUTO give one row per service and
                // product of a call. The GROUP BY on the call's columns folds these back into one
                // row per call. The MAX aggregates pick a single value per call, which is the
                // greatest one when services differ, for example in PROPRIEDADE. The INNER JOINs
                // drop calls that have no service linked to a product. Phone and document number
                // come from the individual-person tables when a PESSOAFISICA row exists, and from
                // PESSOAJURIDICA otherwise. Property comes from the service itself first, then
                // through VINCULOIMOBILIARIO. COALESCE turns missing text into ''.
                oSQL.SQL = $@" SELECT 
									A.NUMEROORDEMSERVICO::CHARACTER VARYING          AS NUMEROORDEMSERVICO,
									A.DATACADASTRO 									 AS DATAEMISSAO,
									U.NOME 											 AS PRESTADORSERVICO,
									P.NOME 											 AS CLIENTE,
									MAX(COALESCE(PG.DESCRICAO, '')) 				 AS CONDICAOPAGAMENTO,
									MAX(COALESCE(PR.DESCRICAO, PRV.DESCRICAO, ''))  AS PROPRIEDADE,
									MAX(COALESCE(CASE 
											WHEN PF.IDPESSOAFISICA IS NOT NULL THEN
												PFC.CELULAR ELSE
												PJ.NUMEROTELEFONE END, ''))   		 AS TELEFONE,
									MAX(COALESCE(LA.DESCRICAO, '')) 				 AS LOCAL,
									MAX(COALESCE(CASE 
											WHEN PF.IDPESSOAFISICA IS NOT NULL THEN
												PF.CPF ELSE
												PJ.CGC END, '')) 			 	 	 AS CNPJ,
									MAX(COALESCE(LA.INSCRICAOESTADUAL, '')) 		 AS INSCMUNICIPAL,
									MAX(COALESCE(CLA.DESCRICAO, '')) 				 AS MUNICIPIO,
									MAX(COALESCE(LA.CEP, '')) 						 AS CEP,
									MAX(PG.TAXADEJUROS) 							 AS TAXAJUROS,
									MAX(LF.DESCRICAO) 								 AS FILIAL,
									MAX(PVP.VALORTOTALLIQUIDO)                       AS VALORTOTALLIQUIDOPEDIDO,
									A.ASSINATURA                                     AS ASSINATURAATENDIMENTO,
									A.IDATENDIMENTO 								 AS IDATENDIMENTO,
									MAX(PVP.IDPVPEDIDO) 							 AS IDPVPEDIDO,
									MAX(PVP.IDPVMOEDA) 								 AS IDPVPMOEDA,
									A.IDPARCEIRO 									 AS IDPARCEIRO,
									A.IDUSUARIO 								     AS IDUSUARIO
								FROM ATENDIMENTO A
									INNER JOIN SERVICOATENDIMENTO SA ON SA.IDATENDIMENTO = A.IDATENDIMENTO
									INNER JOIN SERVICOPRODUTO SP ON SP.IDSERVICO = SA.IDSERVICO
									INNER JOIN FILIAL F ON F.IDFILIAL = A.IDFILIAL
									INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
									INNER JOIN USUARIO U ON U.IDUSUARIO = A.IDUSUARIO
									INNER JOIN PARCEIRO P ON P.IDPARCEIRO = A.IDPARCEIRO
									LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO
									LEFT JOIN PESSOAFISICACOMPLEMENTAR PFC ON PFC.IDPESSOAFISICA = PF.IDPESSOAFISICA
									LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO
									LEFT JOIN PVPEDIDO PVP ON PVP.IDATENDIMENTO = A.IDATENDIMENTO
									LEFT JOIN PVPEDIDOSERVICOATENDIMENTO PVSA ON PVSA.IDATENDIMENTO = A.IDATENDIMENTO AND PVSA.IDSERVICOATENDIMENTO = SA.IDSERVICOATENDIMENTO
									LEFT JOIN PVCONDICAOPAGAMENTO PG ON PG.IDPVCONDICAOPAGAMENTO = PVP.IDPVCONDICAOPAGAMENTO
									LEFT JOIN PROPRIEDADE PR ON PR.IDPROPRIEDADE = SA.IDPROPRIEDADE
									LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = SA.IDVINCULOIMOBILIARIO
									LEFT JOIN PROPRIEDADE PRV ON PRV.IDPROPRIEDADE = VI.IDPROPRIEDADE
									LEFT JOIN LOCAL LA ON LA.IDLOCAL = A.IDLOCAL
									LEFT JOIN CIDADE CLA ON CLA.IDCIDADE = LA.IDCIDADE
								WHERE 1 = 1
									AND A.NUMEROORDEMSERVICO IS NOT NULL
									AND P.IDPARCEIRO = @IDPARCEIRO
									AND A.IDUSUARIO = @IDUSUARIO 
									{StrAND_F_IDFILIAL}
									{strWhereDatas}
								GROUP BY A.NUMEROORDEMSERVICO, A.DATACADASTRO, U.NOME, P.NOME, A.IDATENDIMENTO";

                // The user filter is bound from IDConsultor. @IDFILIAL and @PERIODOFINAL are
                // always assigned, but the SQL uses them only when their clauses were added above.
                oSQL.ParamByName["IDPARCEIRO"] = ContainerConsultaOrdemServicoVeterinariaParam.IDParceiro;
                oSQL.ParamByName["IDUSUARIO"] = ContainerConsultaOrdemServicoVeterinariaParam.IDConsultor;
                oSQL.ParamByName["IDFILIAL"] = ContainerConsultaOrdemServicoVeterinariaParam.IDFilial;
                oSQL.ParamByName["PERIODOINICIAL"] = ContainerConsultaOrdemServicoVeterinariaParam.PeriodoInicial;
                oSQL.ParamByName["PERIODOFINAL"] = ContainerConsultaOrdemServicoVeterinariaParam.PeriodoFinal;

                return await oSQL.OpenAsync<ContainerConsultaOrdemServicoVeterinaria>();
            }
        }

		/// <summary>
		/// Returns one line per product of each service on the given call. The call must have an
		/// order number, otherwise the list is empty. Only product links valid today count:
		/// DATAINICIOVIGENCIA must be on or before the current date, and DATAFIMVIGENCIA on or
		/// after it, or null. When PARACOBRANCA is 0 the line shows price 0, quantity 1, total 0
		/// and '-' as its note. Otherwise values come from the matching order item. If there is no
		/// order item, quantity falls back to QUANTIDADEEXECUTADOS.
		/// </summary>
		public async Task<List<ContainerConsultaOrdemServicoVeterinariaItem>> GetListItensOrdemServicoVeterinaria(long IDAtendimento)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				oSQL.SQL = $@"SELECT 
								P.CODIGO								   AS CODIGOPRODUTO,
								P.DESCRICAO								   AS DESCRICAOPRODUTO,
								CASE
								    WHEN SA.PARACOBRANCA = 0 THEN 0
								    ELSE COALESCE(PVPI.VALORUNITARIOLIQUIDO, 0)
								END VALORUNITARIO,
								CASE
								    WHEN SA.PARACOBRANCA = 0 THEN 1
								    ELSE COALESCE(PVPI.QUANTIDADE, SA.QUANTIDADEEXECUTADOS)
								END QUANTIDADE,
								CASE
								    WHEN SA.PARACOBRANCA = 0 THEN 0
								    ELSE COALESCE(PVPI.VALORTOTALLIQUIDO, 0)
								END VALORITEM,
								CASE
								    WHEN SA.PARACOBRANCA = 0 THEN '-'
								    ELSE COALESCE(PVPI.OBSERVACAO, '-')
								END OBSERVACAO
							FROM SERVICOPRODUTO SP
								INNER JOIN PRODUTO P             ON P.IDPRODUTO = SP.IDPRODUTO
								INNER JOIN SERVICOATENDIMENTO SA ON SA.IDSERVICO = SP.IDSERVICO
								INNER JOIN ATENDIMENTO A         ON A.IDATENDIMENTO = SA.IDATENDIMENTO AND A.NUMEROORDEMSERVICO IS NOT NULL
								 LEFT JOIN PVPEDIDO PVP           ON PVP.IDATENDIMENTO = A.IDATENDIMENTO
								 LEFT JOIN PVPEDIDOITEM PVPI      ON PVPI.IDPVPEDIDO = PVP.IDPVPEDIDO AND PVPI.IDPRODUTO = P.IDPRODUTO
							WHERE 1 = 1
								AND A.IDATENDIMENTO = @IDATENDIMENTO
								AND DATE(CURRENT_DATE) 
								BETWEEN DATE(SP.DATAINICIOVIGENCIA) 
								AND DATE(COALESCE(SP.DATAFIMVIGENCIA, CURRENT_DATE))";

				// The call id is the only parameter; no user or branch filter applies here.
				oSQL.ParamByName["IDATENDIMENTO"] = IDAtendimento;

				return await oSQL.OpenAsync<ContainerConsultaOrdemServicoVeterinariaItem>();
			}
		}
	}
}
