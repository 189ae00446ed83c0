/*
 * Builds and runs the report query that lists partner outflow records for one status and a
 * month/year range, narrowed by the user, product, partner and branch selections in the parameter
 * container. Each selection is turned into a WHERE fragment string first, and the four fragments
 * are then spliced after the status condition. The id lists go into the SQL as comma-joined text,
 * while status and the two period bounds are bound as parameters. The rows are mapped to
 * ContainerConsultaEscoamentoParceiro.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Adds a single report query on top of the AbstractDAO base.
    /// </summary>
    public class ContainerConsultaEscoamentoParceiroDAO : AbstractDAO<ContainerConsultaEscoamentoParceiro>
    {
        /// <summary>
        /// Every argument has a default, so the DAO can be built with no arguments.
        /// </summary>
        public ContainerConsultaEscoamentoParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Loads partner outflow rows for the report. Each selection list narrows the result, and
        /// an empty list becomes IN (-1), which matches nothing instead of removing the filter.
        /// </summary>
        public async Task<List<ContainerConsultaEscoamentoParceiro>> GetListConsultaRelatorio(ContainerConsultaEscoamentoParam containerConsultaEscoamentoParam)
        {

            // Each fragment begins with " AND ", so it can follow the WHERE EP.STATUS = @STATUS
            // condition directly.
            string ConsultasqlAdicionalUsuario = string.Empty;
            // The user, product, partner and branch lists must be non-null, because Count is read
            // on each of them.
            if (containerConsultaEscoamentoParam.ListUsuarioEntidade.Count > 0)
            {
                // For example, users with IDUsuario 5 and 9 give " AND EP.IDUSUARIOCADASTRO IN
                // (5,9)".
                ConsultasqlAdicionalUsuario = $" AND EP.IDUSUARIOCADASTRO IN ({string.Join(",", containerConsultaEscoamentoParam.ListUsuarioEntidade.Select(x => x.IDUsuario))})";
            }
            else
            {
                // IN (-1) keeps the statement valid, because an empty IN () would be a syntax
                // error.
                ConsultasqlAdicionalUsuario = $" AND EP.IDUSUARIOCADASTRO IN (-1)";
            }

            string ConsultasqlAdicionalProduto = string.Empty;
            // The product filter is applied to the joined ESCOAMENTOPRODUTO row, so a partner
            // record stays in the result when any one of its products is selected.
            if (containerConsultaEscoamentoParam.ListProdutoEntidade.Count > 0)
            {
                ConsultasqlAdicionalProduto = $" AND EPP.IDPRODUTO IN ({string.Join(",", containerConsultaEscoamentoParam.ListProdutoEntidade.Select(x => x.IDProduto))})";
            }
            else
            {
                // The same IN (-1) fallback is used, so an empty product selection leaves no
                // joined product row to match.
                ConsultasqlAdicionalProduto = $" AND EPP.IDPRODUTO IN (-1)";
            }

            string ConsultasqlAdicionalParceiro = string.Empty;
            if (containerConsultaEscoamentoParam.ListParceiroEntidade.Count > 0)
            {
                // For example, partners 10 and 11 give " AND EP.IDPARCEIRO IN(10,11)".
                ConsultasqlAdicionalParceiro = $" AND EP.IDPARCEIRO IN({string.Join(",", containerConsultaEscoamentoParam.ListParceiroEntidade.Select(x => x.IDParceiro))})";
            }
            else
            {
                ConsultasqlAdicionalParceiro = $" AND EP.IDPARCEIRO IN (-1)";
            }

            string ConsultasqlAdicionalFilial = string.Empty;
            // Rows with no registering branch are always kept, whichever branches are selected.
            // With no branch selected, only those rows remain.
            if (containerConsultaEscoamentoParam.ListFilialEntidade.Count > 0)
            {
                // For branches 2 and 7 this gives "(EP.IDFILIALCADASTRO IN(2,7) OR
                // EP.IDFILIALCADASTRO IS NULL)". The parentheses keep the OR from escaping the
                // chain of ANDs.
                ConsultasqlAdicionalFilial = $" AND (EP.IDFILIALCADASTRO IN({string.Join(",", containerConsultaEscoamentoParam.ListFilialEntidade.Select(x => x.IDFilial))}) OR EP.IDFILIALCADASTRO IS NULL)";
            }
            else
            {
                ConsultasqlAdicionalFilial = $" AND (EP.IDFILIALCADASTRO IN (-1) OR EP.IDFILIALCADASTRO IS NULL)";
            }

            // The query object is disposed once the rows have been read.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // DISTINCT collapses the duplicates produced by joining each partner row to its
                // products and periods. One partner row therefore appears once even when several
                // of its periods fall in range.
                oSQL.SQL = $@"  SELECT DISTINCT
                                    S.DESCRICAO AS SAFRADESCRICAO,
                                    P.NOME AS PARCEIRODESCRICAO,
                                    PP.DESCRICAO AS PROPRIEDADEDESCRICAO,
                                    EP.STATUS,
                                    EP.VENDADIRETA,
                                    EP.POTENCIAL,
                                    EP.QUANTIDADEPOTENCIAL,
                                    EP.QUANTIDADEESCOADA ,
                                    EP.VALORESCOADO,
                                    EP.CUSTOMERSHARE,
                                    EP.QUANTIDADECUSTOMERSHARE,
                                    EP.OBSERVACAO,
                                    EP.IDUSUARIOCADASTRO,
                                    EP.IDESCOAMENTOPARCEIRO,
                                    EP.CODIGO,
                                    L.DESCRICAO AS FILIALDESCRICAO,
                                    TO_CHAR(EP.DATAFINALIZADO, 'DD/MM/YYYY') AS DATAFINALIZADO,
                                    EP.OBSERVACAOPARCEIRO
                                    FROM
                                    ESCOAMENTOPARCEIRO EP
                                LEFT JOIN FILIAL F on F.IDFILIAL = EP.IDFILIALCADASTRO
                                LEFT JOIN LOCAL L on L.IDLOCAL = F.IDLOCAL 
                                LEFT JOIN SAFRA S ON S.IDSAFRA = EP.IDSAFRA
                                LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = EP.IDPARCEIRO
                                LEFT JOIN PROPRIEDADE PP ON PP.IDPROPRIEDADE = EP.IDPROPRIEDADE
                                INNER JOIN ESCOAMENTOPRODUTO EPP ON EP.IDESCOAMENTOPARCEIRO = EPP.IDESCOAMENTOPARCEIRO
                                INNER JOIN ESCOAMENTOPRODUTOPERIODO EPPP ON EPP.IDESCOAMENTOPRODUTO = EPPP.IDESCOAMENTOPRODUTO
                                WHERE EP.STATUS = @STATUS 
                                {ConsultasqlAdicionalParceiro}
                                {ConsultasqlAdicionalProduto}
                                {ConsultasqlAdicionalUsuario}
                                {ConsultasqlAdicionalFilial}
                                AND TO_DATE(EPPP.PERIODO, 'MM/YYYY') BETWEEN TO_DATE(@MESANOINICIO, 'MM/YYYY') AND TO_DATE(@MESANOFIM, 'MM/YYYY')";

                // Status is compared by equality, so only records with exactly this status are
                // listed.
                oSQL.ParamByName["STATUS"] = containerConsultaEscoamentoParam.Status;
                // MesAnoInicio must be text in MM/YYYY form, such as "03/2024", because TO_DATE
                // parses it with that mask. It then becomes the first day of that month.
                oSQL.ParamByName["MESANOINICIO"] = containerConsultaEscoamentoParam.MesAnoInicio;
                // EPPP.PERIODO is parsed with the same mask, so a period of "05/2024" equals an
                // end bound of "05/2024". That makes BETWEEN include the final month.
                oSQL.ParamByName["MESANOFIM"] = containerConsultaEscoamentoParam.MesAnoFim;

                // Filters combine with AND, so a record is returned only when it passes every
                // selection and has at least one period in range.
                return await oSQL.OpenAsync<ContainerConsultaEscoamentoParceiro>();
            }
        }
    }
}
