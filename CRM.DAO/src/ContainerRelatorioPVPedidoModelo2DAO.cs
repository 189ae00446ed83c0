/*
 * Loads the data for a printed order report: the order header, the items of a set of orders, and
 * the print layout linked to the order's negotiation type. Each public method opens its own query
 * object from Contexto.Util with the DAO's TransactionDB, sets the constant SQL text and its
 * parameter, and maps the rows onto a container type asynchronously. The methods share no state
 * besides the SQL constants, so they can be called in any order. Header and item rows both carry
 * IDPVPEDIDO, which is what relates them.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Every method in this class runs a SELECT; none of them writes.
    /// </summary>
    public class ContainerRelatorioPVPedidoModelo2DAO : AbstractDAO<ContainerRelatorioPVPedidoModelo2>
    {
        /// <summary>
        /// Header query for one order. Because PVPEDIDOITEM is LEFT JOINed, the result has one row
        /// per item with the order columns repeated, and the campaign and price-table descriptions
        /// are taken from each item; an order with no items still gives one row with those two
        /// columns null. DATABASETABELA uses DATAVENCIMENTO and falls back to DATABASECONDICAO only
        /// when the due date is null. L is the branch's location, while LL is the order's billing
        /// location.
        /// </summary>
        private const string SQLGetContainer = @"
                                             SELECT
                                                PVP.ASSINATURA,
                                                PVP.IDPVCONFIGURADORTIPONEGOCIACAO,
                                                PVP.IDPVTIPODENEGOCIACAO,
                                                PVP.IDPVPEDIDO,
                                                PVP.CODIGO,
                                                PVP.QUANTIDADEPRODUTOAGRICOLATROCA,
                                                PVP.TROCA,
                                                PVP.VALORPRODUTOAGRICOLATROCA,
                                                UNA.SIGLA AS SIGLAPRODUTOAGRICOLA,
                                                L.ENDERECO AS ENDERECOFILIAL,
                                                L.CEP AS CEPFILIAL,
                                                C.DESCRICAO || ' - ' || UF.SIGLA AS CIDADEUFFILIAL,
                                                L.TELEFONE AS FONEFILIAL,
                                                TAB.DESCRICAO AS DESCRICAOTABELAPRECO,
                                                PARC.CODIGO || ' - ' || PARC.NOME AS CODIGONOMEPARCEIRO,
                                                LL.DESCRICAO AS LOCALPARCEIRO,
                                                (CASE WHEN PVP.DATAVENCIMENTO IS NULL THEN PVP.DATABASECONDICAO ELSE PVP.DATAVENCIMENTO END) AS DATABASETABELA,
                                                CUL.DESCRICAO AS CULTURA,
                                                SAF.DESCRICAO AS SAFRA,
                                                USU.NOME AS USUARIOPEDIDO,
                                                OFE.DESCRICAO AS CAMPANHAOFERTA,
                                                PVP.OBSERVACAO AS OBSERVACAOPEDIDO
                                            FROM PVPEDIDO PVP
                                            LEFT JOIN PVPEDIDOITEM PVPI ON PVPI.IDPVPEDIDO = PVP.IDPVPEDIDO
                                            LEFT JOIN PVCAMPANHAOFERTA OFE ON OFE.IDPVCAMPANHAOFERTA = PVPI.IDPVCAMPANHAOFERTA
                                            LEFT JOIN PVTABELAPRECO TAB ON TAB.IDPVTABELAPRECO = PVPI.IDPVTABELAPRECO
                                            LEFT JOIN USUARIO USU ON USU.IDUSUARIO = PVP.IDUSUARIOCADASTRO
                                            LEFT JOIN CULTURA CUL ON CUL.IDCULTURA = PVP.IDCULTURA 
                                            LEFT JOIN SAFRA SAF ON SAF.IDSAFRA = PVP.IDSAFRA
                                            LEFT JOIN PARCEIRO PARC ON PARC.IDPARCEIRO = PVP.IDPARCEIRO
                                            LEFT JOIN FILIAL F ON F.IDFILIAL = PVP.IDFILIAL
                                            LEFT JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                                            LEFT JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE
                                            LEFT JOIN UNIDADEFEDERATIVA UF USING(IDUNIDADEFEDERATIVA)
                                            LEFT JOIN PVCAMPANHATROCAPRODUTOAGRICOLAVALOR PVC ON PVC.IDPVCAMPANHATROCAPRODUTOAGRICOLAVALOR = PVP.IDPVCAMPANHATROCAPRODUTOAGRICOLAVALOR
                                            LEFT JOIN PVCAMPANHATROCAPRODUTOAGRICOLA PVCP ON PVCP.IDPVCAMPANHATROCAPRODUTOAGRICOLA = PVC.IDPVCAMPANHATROCAPRODUTOAGRICOLA
                                            LEFT JOIN UNIDADEDEMEDIDA UNA ON UNA.IDUNIDADEDEMEDIDA = PVCP.IDUNIDADEDEMEDIDA
                                            LEFT JOIN LOCAL LL ON LL.IDLOCAL = PVP.IDLOCALFATURAMENTO
                                                WHERE PVP.IDPVPEDIDO = @IDPVPEDIDO 
                                        ";
        /// <summary>
        /// Both arguments are optional and go unchanged to AbstractDAO; each query below passes the
        /// resulting TransactionDB to SQLQueryNewInstance.
        /// </summary>
        public ContainerRelatorioPVPedidoModelo2DAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// The item query ends in WHERE 1 = 1 so that GetListItens can append its filter starting
        /// with AND. VALORDESCONTOPONTUALIDADE adds the two punctuality discounts, each COALESCEd
        /// to 0 so that one missing value does not null the sum: 12.50 and null give 12.50. The
        /// unit abbreviation comes from the product, not from the item.
        /// </summary>
        private const string SQLGetItens = @"
                                             SELECT 
                                                 PVPI.IDPVPEDIDOITEM,
                                                 PVPI.IDPVPEDIDO,
                                                 P.CODIGO,
                                                 P.DESCRICAO,
                                                 PVPI.QUANTIDADE,
                                                 UN.SIGLA AS SIGLAUN,
                                                 PVPI.VALORTOTALLIQUIDO AS VALORTOTAL,
                                                 (COALESCE(PVPI.DESCONTOPONTUALIDADELVALOR, 0) + COALESCE(PVPI.DESCONTOPONTUALIDADECONDICIONALLVALOR, 0)) AS VALORDESCONTOPONTUALIDADE
                                             FROM PVPEDIDOITEM PVPI
                                             INNER JOIN PRODUTO P ON P.IDPRODUTO = PVPI.IDPRODUTO
                                             LEFT JOIN UNIDADEDEMEDIDA UN ON UN.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA
                                                WHERE 1 = 1 
                                        ";

        /// <summary>
        /// This joins on the order's negotiation type alone. If the type has no link row, nothing
        /// is returned; if it has several, GetLayoutImpressao keeps only the first row read.
        /// </summary>
        private const string SQLGetLayoutImpressao = @"
                                             SELECT 
                                                VINCULO.LAYOUTIMPRESSAOPEDIDO,
                                                VINCULO.LAYOUTIMPRESSAOPEDIDOEMPRESA
                                            FROM PVPEDIDO PVP
                                            INNER JOIN PVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO VINCULO ON VINCULO.IDPVTIPODENEGOCIACAO = PVP.IDPVTIPODENEGOCIACAO
                                                WHERE PVP.IDPVPEDIDO = @IDPVPEDIDO
                                        ";

        /// <summary>
        /// Takes order IDs as strings and returns the items of all those orders in a single query.
        /// </summary>
        public async Task<List<ContainerRelatorioPVPedidoModelo2_Item>> GetListItens(List<string> ListIdPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = SQLGetItens;
                List<long> ListId = new List<long>();
                foreach (string id in ListIdPVPedido)
                {
                    // Entries that do not parse as long are dropped without error, so ["12", "x",
                    // "7"] yields the IDs 12 and 7.
                    if (long.TryParse(id, out long valor))
                        ListId.Add(valor);
                }
                if (ListId.Count > 0)
                {
                    // Only the parsed long values are joined into the SQL text; the example above
                    // gives AND PVPI.IDPVPEDIDO IN (12,7).
                    oSQL.SQL += " AND PVPI.IDPVPEDIDO IN (" + String.Join(",", ListId) + ")";
                }
                else
                {
                    // With no usable ID, an empty IN () would be invalid SQL, so an always-false
                    // condition is appended instead and the query returns no rows.
                    oSQL.SQL += " AND 1 = 0 ";
                }
                return await oSQL.OpenAsync<ContainerRelatorioPVPedidoModelo2_Item>();
            }
        }

        /// <summary>
        /// Returns the two layout columns of the link row for the order's negotiation type, mapped
        /// onto the link entity.
        /// </summary>
        public async Task<PVConfiguradorTipoNegociacaoVinculoTipoNegociacao> GetLayoutImpressao(long iDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = SQLGetLayoutImpressao;
                oSQL.ParamByName["IDPVPEDIDO"] = iDPVPedido;
                return await oSQL.OpenFirstOrDefaultAsync<PVConfiguradorTipoNegociacaoVinculoTipoNegociacao>();
            }
        }

        /// <summary>
        /// Returns a list rather than a single object because the header query repeats once per
        /// item, as described for SQLGetContainer.
        /// </summary>
        public async Task<List<ContainerRelatorioPVPedidoModelo2>> GetContainerRelatorioPVPedidoModelo2(long IdPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = SQLGetContainer;
                oSQL.ParamByName["IDPVPEDIDO"] = IdPVPedido;

                return await oSQL.OpenAsync<ContainerRelatorioPVPedidoModelo2>();
            }
        }
    }
}
