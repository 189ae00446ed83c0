/*
 * Loads the data behind one order-print report: a header query for a single order, a batch query
 * for the line items of several orders, and a lookup of the print layouts linked to the order's
 * negotiation type. Each public method creates its own query object from Contexto.Util on the
 * TransactionDB given to the constructor. It sets the SQL text and any parameter, then maps the
 * rows asynchronously onto entity classes. The header and layout queries bind @IDPVPEDIDO, while
 * the item query builds its filter by appending an IN list of parsed ids to the SQL text.
 */
using System;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System.Threading.Tasks;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ContainerRelatorioPVPedidoModelo29DAO : AbstractDAO<ContainerRelatorioPVPedidoModelo29>
    {
        /// <summary>
        /// Both arguments default to null and pass unchanged to AbstractDAO. Every method here
        /// hands TransactionDB to SQLQueryNewInstance, so all queries run on whatever transaction
        /// the caller supplied.
        /// </summary>
        public ContainerRelatorioPVPedidoModelo29DAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Header query for one order. Every join is LEFT, so the order row still comes back when
        /// its partner, branch, campaign or billing location is missing; those columns are then
        /// null. Branch address, city, state and region come through the branch's LOCAL row L. If a
        /// city is linked to several regions in CIDADEREGIAO, one order yields several rows, one
        /// per region. For the partner document and phone, the CASE takes the legal-entity value
        /// and falls back to the individual's value, since both tables join on the same IDPARCEIRO.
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
                                                L.ENDERECO || ' - '  || L.BAIRRO AS ENDERECOFILIAL,
                                                C.DESCRICAO || ' - ' || UF.SIGLA AS CIDADEUFFILIAL,
                                                L.TELEFONE AS FONEFILIAL,
                                                PARC.CODIGO || ' - ' || PARC.NOME AS CODIGONOMEPARCEIRO,
                                                LL.DESCRICAO AS LOCALPARCEIRO,
                                                CUL.DESCRICAO AS CULTURA,
                                                SAF.DESCRICAO AS SAFRA,
                                                USU.NOME AS USUARIOPEDIDO,
                                                PVP.OBSERVACAO AS OBSERVACAOPEDIDO,
                                                L.EMAIL AS EMAILFILIAL,
                                                L.CEP AS CEPFILIAL,
                                                UF.SIGLA AS PARCEIROESTADO,
                                                L.INSCRICAOESTADUAL AS PARCEIROINSCRICAOESTADUAL,
                                                (CASE WHEN PJ.CGC IS NULL THEN PF.CPF ELSE PJ.CGC END)  AS PARCEIROCNPJ,
                                                (CASE WHEN PJ.NUMEROCELULAR IS NULL THEN PF.FONETRABALHO ELSE PJ.NUMEROCELULAR END)  AS PARCEIROFONE,
                                                C.DESCRICAO AS PARCEIROCIDADE,
                                                ATT.CONTATO AS PARCEIROPESSOACONTATO,
                                                LC.DESCRICAO AS PARCEIROENDERECOCOBRANCA,
                                                LC.CEP AS PARCEIROCEP,
                                                PVP.DATAMOVIMENTO AS PARCEIRODATA,
                                                CP.DESCRICAO AS PEDIDOCONDICAO,
                                                USU.NOME AS PEDIDOVENDEDOR,
                                                REG.NOME AS PEDIDOREGIAO,
                                                PVP.CODIGO AS NUMEROPEDIDO,
                                                PVP.PVFRETETIPO AS FRETE
                                                FROM PVPEDIDO PVP
                                            LEFT JOIN ATENDIMENTO ATT ON ATT.IDATENDIMENTO = PVP.IDATENDIMENTO
                                            LEFT JOIN USUARIO USU ON USU.IDUSUARIO = PVP.IDUSUARIOCADASTRO
                                            LEFT JOIN CULTURA CUL ON CUL.IDCULTURA = PVP.IDCULTURA 
                                            LEFT JOIN SAFRA SAF ON SAF.IDSAFRA = PVP.IDSAFRA
                                            LEFT JOIN PARCEIRO PARC ON PARC.IDPARCEIRO = PVP.IDPARCEIRO
                                            LEFT JOIN FILIAL F ON F.IDFILIAL = PVP.IDFILIAL
                                            LEFT JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                                            LEFT JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE
                                            LEFT JOIN CIDADEREGIAO CR ON C.IDCIDADE = CR.IDCIDADE
                                            LEFT JOIN REGIAO REG ON REG.IDREGIAO = CR.IDREGIAO
                                            LEFT JOIN UNIDADEFEDERATIVA UF USING(IDUNIDADEFEDERATIVA)
                                            LEFT JOIN PVCAMPANHATROCAPRODUTOAGRICOLAVALOR PVC ON PVC.IDPVCAMPANHATROCAPRODUTOAGRICOLAVALOR = PVP.IDPVCAMPANHATROCAPRODUTOAGRICOLAVALOR
                                            LEFT JOIN PVCAMPANHATROCAPRODUTOAGRICOLA PVCP ON PVCP.IDPVCAMPANHATROCAPRODUTOAGRICOLA = PVC.IDPVCAMPANHATROCAPRODUTOAGRICOLA
                                            LEFT JOIN UNIDADEDEMEDIDA UNA ON UNA.IDUNIDADEDEMEDIDA = PVCP.IDUNIDADEDEMEDIDA
                                            LEFT JOIN LOCAL LL ON LL.IDLOCAL = PVP.IDLOCALFATURAMENTO
                                            LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = PVP.IDPARCEIRO
                                            LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = PVP.IDPARCEIRO
                                            LEFT JOIN LOCAL LC ON LC.IDLOCAL = PVP.IDLOCALCOBRANCA
                                            LEFT JOIN PVCONDICAOPAGAMENTO CP ON CP.IDPVCONDICAOPAGAMENTO = PVP.IDPVCONDICAOPAGAMENTO

                                                WHERE PVP.IDPVPEDIDO = @IDPVPEDIDO 
                                        ";
        /// <summary>
        /// Ends in WHERE 1 = 1 so GetListItens can always append its filter starting with AND. The
        /// INNER JOIN on PRODUTO drops items whose product row is absent. The punctuality discount
        /// adds the two discount columns with nulls counted as zero, so 10 and null give 10.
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
        /// Returns the items of every order whose id is in the list, using one query for all of
        /// them. Ids arrive as strings, and any entry that does not parse as a long is skipped
        /// without an error.
        /// </summary>
        public async Task<List<ContainerRelatorioPVPedidoModelo29_Item>> GetListItens(List<String> ListIdPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SQLGetItens;

                // Only values that parse as long are joined into the SQL text, so the IN list
                // holds only integer literals.
                List<long> ListIdValido = new List<long>();
                foreach (String IdPVPedido in ListIdPVPedido)
                {
                    long Id;
                    if (long.TryParse(IdPVPedido, out Id))
                    {
                        ListIdValido.Add(Id);
                    }
                }

                // Example: the input ["12", "x", "7"] gives ListIdValido [12, 7] and appends " AND
                // PVPI.IDPVPEDIDO IN (12,7)".
                if (ListIdValido.Count > 0)
                {
                    oSQL.SQL += " AND PVPI.IDPVPEDIDO IN (" + String.Join(",", ListIdValido) + ")";
                }
                else
                {
                    // With an empty list, or one where no entry parses, the condition 1 = 0 makes
                    // the query return no rows instead of producing an empty IN () clause.
                    oSQL.SQL += " AND 1 = 0 ";
                }

                // The as cast gives null rather than throwing if the collection returned is not a
                // List of this item type.
                return await oSQL.OpenAsync<ContainerRelatorioPVPedidoModelo29_Item>() as List<ContainerRelatorioPVPedidoModelo29_Item>;
            }
        }

        /// <summary>
        /// The INNER JOIN returns no row when the order's negotiation type has no entry in the link
        /// table. When it has several entries, GetLayoutImpressao keeps only the first row
        /// returned.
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
        /// Reads the two layout columns for the order's negotiation type into a
        /// PVConfiguradorTipoNegociacaoVinculoTipoNegociacao.
        /// </summary>
        public async Task<PVConfiguradorTipoNegociacaoVinculoTipoNegociacao> GetLayoutImpressao(long iDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SQLGetLayoutImpressao;
                oSQL.ParamByName["IDPVPEDIDO"] = iDPVPedido;

                // OpenFirstOrDefaultAsync yields the default, null for this class, when no link
                // row exists, so callers must handle a missing layout.
                return await oSQL.OpenFirstOrDefaultAsync<PVConfiguradorTipoNegociacaoVinculoTipoNegociacao>() as PVConfiguradorTipoNegociacaoVinculoTipoNegociacao;
            }
        }

        /// <summary>
        /// Returns a list, not a single object, because the region join can repeat the order row.
        /// An unknown id gives no rows.
        /// </summary>
        public async Task<List<ContainerRelatorioPVPedidoModelo29>> GetContainerRelatorioPVPedidoModelo29(long IdPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SQLGetContainer;
                oSQL.ParamByName["IDPVPEDIDO"] = IdPVPedido;

                // As in GetListItens, the as cast gives null instead of an exception if the result
                // is not a List of this type.
                return await oSQL.OpenAsync<ContainerRelatorioPVPedidoModelo29>() as List<ContainerRelatorioPVPedidoModelo29>;
            }
        }
    }
}
