/*
 * Reads, for a single order, everything a printed order layout needs, using four separate queries:
 * the header with branch, partner, billing and delivery addresses; the items; the instalments; and
 * the scheduled deliveries per item. Each method takes the same order ID, binds it to @IDPVPEDIDO,
 * and opens its own query from Contexto.Util with the DAO's TransactionDB. It then maps the rows
 * asynchronously onto its own container type. No state is shared between calls, so they can run in
 * any order. The IDPVPEDIDO and IDPVPEDIDOITEM columns are what relate rows across the four result
 * lists.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ContainerRelatorioPVPedidoModelo30DAO : AbstractDAO<ContainerRelatorioPVPedidoModelo30>
    {
        /// <summary>
        /// The branch shown in the header is the billing branch (IDFILIALFATURAMENTO), with its
        /// address read from that branch's LOCAL row. The partner ID is joined three times: to
        /// PARCEIRO for name and e-mail, and to PESSOAJURIDICA and PESSOAFISICA as alternatives.
        /// CNPJ holds the company CGC when there is one and otherwise the person's CPF. FONE
        /// likewise prefers the company's mobile number over the person's work phone. Billing (LF,
        /// CF, UF) and delivery (LE, CE, UE) addresses come from two different LOCAL rows of the
        /// order, each with its own city and state.
        /// </summary>
        private const string SQLGetContainer = @"
                                                SELECT 
	                                                PVP.IDPVPEDIDO,
                                                    PVP.IDPVCONFIGURADORTIPONEGOCIACAO,
                                                    PVP.IDPVTIPODENEGOCIACAO,
                                                    PVP.DATAMOVIMENTO AS DATAPEDIDO,
	                                                PVP.CODIGO AS NUMEROPEDIDO,
	                                                FF.SIGLA AS PEDIDOSIGLA,
	                                                L.BAIRRO AS PEDIDOBAIRRO,
	                                                L.ENDERECO AS PEDIDOENDERECO,
	                                                L.CEP AS PEDIDOCEP,
	                                                L.TELEFONE AS PEDIDOTELEFONE,
	                                                L.CNPJ AS PEDIDOCNPJ,
	                                                P.NOME AS NOME,
	                                                P.EMAIL AS EMAIL,
	                                                (CASE WHEN PJ.CGC IS NULL THEN PF.CPF ELSE PJ.CGC END)  AS CNPJ,
	                                                (CASE WHEN PJ.NUMEROCELULAR IS NULL THEN PF.FONETRABALHO ELSE PJ.NUMEROCELULAR END)  AS FONE,
	                                                LF.CEP AS CEP,
	                                                LF.ENDERECO AS ENDERECOCOBRANCA,
	                                                LF.BAIRRO AS BAIRRO,
	                                                LF.INSCRICAOESTADUAL AS INSCRICAOESTADUAL,
	                                                CF.DESCRICAO AS CIDADE,
	                                                UF.SIGLA AS UFFATURAMENTO,
	                                                LE.ENDERECO AS ENDERECOENTREGA,
	                                                CE.DESCRICAO AS MUNICIPIO,
	                                                UE.SIGLA AS UFENTREGA,
                                                    PVP.OBSERVACAO AS OBSERVACAOPEDIDO,
	                                                PVP.PVFRETETIPO AS FRETE,
	                                                PVPM.SIMBOLO AS MOEDA,
	                                                PVPCP.POSTECIPACAOACRESCIMO AS FINANCEIRO,
	                                                PVPCP.ANTECIPACAODESCONTO as DESCANTEC,
	                                                TP.DESCRICAO AS TIPODEVENDA
                                                FROM PVPEDIDO PVP
                                                LEFT JOIN FILIAL FF ON FF.IDFILIAL = PVP.IDFILIALFATURAMENTO
                                                LEFT JOIN LOCAL L ON L.IDLOCAL = FF.IDLOCAL
                                                LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = PVP.IDPARCEIRO
                                                LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = PVP.IDPARCEIRO
                                                LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = PVP.IDPARCEIRO
                                                LEFT JOIN LOCAL LF ON LF.IDLOCAL = PVP.IDLOCALFATURAMENTO
                                                LEFT JOIN CIDADE CF ON CF.IDCIDADE = LF.IDCIDADE
                                                LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA= CF.IDUNIDADEFEDERATIVA
                                                LEFT JOIN LOCAL LE ON LE.IDLOCAL = PVP.IDLOCALENTREGA
                                                LEFT JOIN CIDADE CE ON CE.IDCIDADE = LE.IDCIDADE
                                                LEFT JOIN UNIDADEFEDERATIVA UE ON UE.IDUNIDADEFEDERATIVA= CE.IDUNIDADEFEDERATIVA
                                                LEFT JOIN PVMOEDA PVPM ON PVPM.IDPVMOEDA = PVP.IDPVMOEDA
                                                LEFT JOIN PVCONDICAOPAGAMENTO PVPCP ON PVPCP.IDPVCONDICAOPAGAMENTO = PVP.IDPVCONDICAOPAGAMENTO
                                                LEFT JOIN TIPONEGOCIACAO TP ON TP.IDTIPONEGOCIACAO = PVP.IDPVTIPODENEGOCIACAO

                                                WHERE PVP.IDPVPEDIDO = @IDPVPEDIDO 
                                        ";

        /// <summary>
        /// One row per item of the order. The product join is INNER, so an item whose product row
        /// is missing is left out. Culture and commission agent are LEFT joins and come back null
        /// when the item has none. PRECOUNITARIO is the item's net unit value.
        /// </summary>
        private const string SQLGetItens = @"
                                                SELECT 
	                                                PVPI.IDPVPEDIDOITEM,
                                                    PVPI.IDPVPEDIDO,
                                                    P.DESCRICAO AS DESCRICAO,
                                                    PVPI.QUANTIDADE AS QUANTIDADE,
                                                    P.PESO,
                                                    P.EMBALAGEM AS EMBALAGEM,  
                                                    PVPI.VALORUNITARIOLIQUIDO AS PRECOUNITARIO,
                                                    C.DESCRICAO AS CULTURA,
                                                    A.NOME AS AGENTEITEM
                                                FROM PVPEDIDOITEM PVPI
                                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PVPI.IDPRODUTO
                                                LEFT JOIN CULTURA C ON C.IDCULTURA = PVPI.IDCULTURA
                                                LEFT JOIN AGENTE A ON A.IDAGENTE =  PVPI.COMISSAOIDAGENTE 
                                                WHERE PVPI.IDPVPEDIDO = @IDPVPEDIDO 
                                        ";

        /// <summary>
        /// Returns every instalment of the order, not only those flagged COMPOEVALORENTRADA. VALOR
        /// is exposed as SINAL on every row, and the flag itself is returned unchanged for each
        /// row.
        /// </summary>
        private const string SQLGetParcelas = @"
                                                SELECT 
	                                                PVPP.IDPVPEDIDOPARCELA,
	                                                PVPP.IDPVPEDIDO,
	                                                PVPP.VALOR AS SINAL, 
	                                                PVPP.VENCIMENTO AS DATAVENCIMENTO, 
	                                                PVPP.COMPOEVALORENTRADA 
                                                FROM PVPEDIDOPARCELA PVPP
                                                WHERE PVPP.IDPVPEDIDO = @IDPVPEDIDO
                                        ";

        /// <summary>
        /// Starts from the items and LEFT JOINs the detailed deliveries. An item with three
        /// scheduled deliveries therefore gives three rows, and an item with none still gives one
        /// row in which IDPVPEDIDOITEMENTREGADETALHADA, ROTEIROENTREGA, QUANTIDADEENTREGA and
        /// PREVISAOENTREGA are null. The delivery note is exposed as ROTEIROENTREGA.
        /// </summary>
        private const string SQLGetEntregas = @"
                                                SELECT 
							                                PVPD.IDPVPEDIDOITEMENTREGADETALHADA,
	                                                PVPI.IDPVPEDIDOITEM,
                                                    PVPI.IDPVPEDIDO,
                                                    P.DESCRICAO AS DESCRICAO,
                                                    P.PESO,
                                                    P.EMBALAGEM AS EMBALAGEM,  
                                                    PVPD.OBSERVACAO AS ROTEIROENTREGA,
                                                    PVPD.QUANTIDADE AS QUANTIDADEENTREGA,
                                                    PVPD.DATAPREVISAOENTREGA AS PREVISAOENTREGA                                                     
                                                FROM PVPEDIDOITEM PVPI
                                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PVPI.IDPRODUTO
                                                LEFT JOIN CULTURA C ON C.IDCULTURA = PVPI.IDCULTURA 
                                                LEFT JOIN PVPEDIDOITEMENTREGADETALHADA PVPD ON PVPD.IDPVPEDIDOITEM = PVPI.IDPVPEDIDOITEM     
                                                WHERE PVPI.IDPVPEDIDO = @IDPVPEDIDO 
                                        ";

        /// <summary>
        /// Both arguments are optional and are passed unchanged to AbstractDAO; every query in this
        /// class is opened with the resulting TransactionDB.
        /// </summary>
        public ContainerRelatorioPVPedidoModelo30DAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Items of one order; the query has no ORDER BY, so rows come back in whatever order the
        /// database returns them.
        /// </summary>
        public async Task<List<ContainerRelatorioPVPedidoModelo30_Item>> GetListItens(long iDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = SQLGetItens;
                oSQL.ParamByName["IDPVPEDIDO"] = iDPVPedido;
                return await oSQL.OpenAsync<ContainerRelatorioPVPedidoModelo30_Item>();
            }
        }

        /// <summary>
        /// Instalments of one order; the query yields zero rows when the order has none.
        /// </summary>
        public async Task<List<ContainerRelatorioPVPedidoModelo30_Parcela>> GetListParcelas(long iDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = SQLGetParcelas;
                oSQL.ParamByName["IDPVPEDIDO"] = iDPVPedido;

                return await oSQL.OpenAsync<ContainerRelatorioPVPedidoModelo30_Parcela>();
            }
        }

        /// <summary>
        /// Delivery rows of one order, at one or more rows per item as explained for
        /// SQLGetEntregas.
        /// </summary>
        public async Task<List<ContainerRelatorioPVPedidoModelo30_Entrega>> GetListEntregas(long iDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = SQLGetEntregas;
                oSQL.ParamByName["IDPVPEDIDO"] = iDPVPedido;

                return await oSQL.OpenAsync<ContainerRelatorioPVPedidoModelo30_Entrega>();
            }
        }

        /// <summary>
        /// Returned as a list although it filters on one order ID. Several rows come back if that
        /// ID matches several PVPEDIDO rows, or if a joined table has several matches for its key.
        /// </summary>
        public async Task<List<ContainerRelatorioPVPedidoModelo30>> GetContainerRelatorioPVPedidoModelo30(long IdPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = SQLGetContainer;
                oSQL.ParamByName["IDPVPEDIDO"] = IdPVPedido;

                return await oSQL.OpenAsync<ContainerRelatorioPVPedidoModelo30>();
            }
        }
    }
}
