/*
 * Looks up approval processes linked to a payment term, mainly to find the lowest discount band in
 * force for a product or a product class. Other lookups return a term's active processes with
 * their flags, one process by ID, processes by negotiation type, and the segmentation process for
 * an annual billing potential. Every method except GetProcessoSegmentacaoPorPotencial catches any
 * exception and returns null. A null result therefore means failure, while an empty list means no
 * match. One shared instance is served through Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.processo;

namespace com.pelnedex.crm.arquitetura.repository.pedidovenda
{
    public class ProcessoRepository : Repository
    {
        private static ProcessoRepository _Instance;

        public static ProcessoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ProcessoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns one row per process, with the smallest starting band across all its stages once
        /// the rows are grouped by IDPROCESSO. For example, a process whose stages have current
        /// bands starting at 5 and at 10 gets MENORFAIXADESCONTOVIGENTE 5.
        /// </summary>
        public async Task<List<Processo>> GetMenorFaixaDescontoByIDCondicaoPagamentoIDProduto(long IDCondicaoDePagamento, long IDProduto)
        {
            // The LEFT JOIN keeps processes with no matching band, and their
            // MENORFAIXADESCONTOVIGENTE is then null. The band's date and class conditions sit in
            // its ON clause, so they only select band rows. The link to the payment term must be
            // in force, so its dates sit in WHERE. A null start or end of validity counts as open.
            // The class is the first PRODUTOCLASSE row found for the product. A product with no
            // class matches no band.
            string sql =
                @"SELECT PROC.IDPROCESSO,
                                   PROC.DESCRICAO AS PROCESSO,
                                   MIN(FD.FAIXAINICIAL) AS MENORFAIXADESCONTOVIGENTE
                              FROM CONDICAODEPAGAMENTOPROCESSO CPP
                              JOIN PROCESSO PROC USING (IDPROCESSO)
                              JOIN ETAPAPROCESSO ET USING (IDPROCESSO)
                              LEFT JOIN FAIXADESCONTOGRUPOPRODUTO FD
                                     ON FD.IDETAPAPROCESSO = ET.IDETAPAPROCESSO
                                    AND CURRENT_DATE BETWEEN COALESCE(FD.INICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FD.FIMVIGENCIA, CURRENT_DATE)
                                    AND FD.IDCLASSEDEPRODUTO = (SELECT PC.IDCLASSEDEPRODUTO FROM PRODUTOCLASSE PC WHERE PC.IDPRODUTO = ? LIMIT 1)
                             WHERE CURRENT_DATE BETWEEN COALESCE(CPP.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(CPP.DATAFIMVIGENCIA, CURRENT_DATE)
                               AND PROC.PROCESSOFAIXADESCONTO = 1
                               AND ET.VERIFICAPEDIDOTROCA = 0
                               AND CPP.IDCONDICAODEPAGAMENTO = ?";
            try
            {
                // The first ? sits in the class subquery and the second in WHERE, so the product
                // ID goes first even though the method takes the payment term first.
                return await this.SelectAsync<Processo>(sql, new object[] { IDProduto, IDCondicaoDePagamento }, "GROUP BY PROC.IDPROCESSO");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Works like the product lookup but for a given class, with stricter rules. The band join
        /// is inner, so processes without a matching band are dropped. The start dates are not
        /// coalesced, so a null INICIOVIGENCIA or DATAINICIOVIGENCIA makes BETWEEN yield null and
        /// excludes the row. The filter uses PROCESSOFAIXADESCONTOSUBGRUPO instead of
        /// PROCESSOFAIXADESCONTO.
        /// </summary>
        public async Task<List<Processo>> GetMenorFaixaDescontoByIDCondicaoPagamentoIDClasse(long IDCondicaoDePagamento, long IDClasse)
        {
            string sql =
                @"SELECT PROC.IDPROCESSO,
                                   PROC.DESCRICAO AS PROCESSO,
                                   MIN(FD.FAIXAINICIAL) AS MENORFAIXADESCONTOVIGENTE
                              FROM CONDICAODEPAGAMENTOPROCESSO CPP
                              JOIN PROCESSO PROC ON PROC.IDPROCESSO = CPP.IDPROCESSO
                              JOIN ETAPAPROCESSO ET ON ET.IDPROCESSO = CPP.IDPROCESSO
                              INNER JOIN FAIXADESCONTOGRUPOPRODUTO FD
                                     ON FD.IDETAPAPROCESSO = ET.IDETAPAPROCESSO
                                    AND CURRENT_DATE BETWEEN DATE(FD.INICIOVIGENCIA) AND COALESCE(DATE(FD.FIMVIGENCIA), CURRENT_DATE)
                                    AND FD.IDCLASSEDEPRODUTO = ?
                                    AND CURRENT_DATE BETWEEN DATE(CPP.DATAINICIOVIGENCIA) AND COALESCE(DATE(CPP.DATAFIMVIGENCIA), CURRENT_DATE)
                             WHERE PROC.PROCESSOFAIXADESCONTOSUBGRUPO = 1
                               AND ET.VERIFICAPEDIDOTROCA = 0 
                               AND CPP.IDCONDICAODEPAGAMENTO = ?";
            try
            {
                // The class ID binds to the ? in the join condition and the payment term to the
                // one in WHERE, matching their order in the text.
                return await this.SelectAsync<Processo>(sql, new object[] { IDClasse, IDCondicaoDePagamento }, "GROUP BY PROC.IDPROCESSO");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Lists the active processes linked to a payment term, in the order of their link rows.
        /// Every flag is coalesced to 0, so a null flag reads as off. A null ATIVO counts as
        /// inactive and the process is excluded.
        /// </summary>
        public async Task<List<Processo>> GetCondicoesDePagamentoProcesso(long IDCondicaoDePagamento)
        {
            string sql =
                        @"SELECT C.IDPROCESSO,
                                   P.DESCRICAO AS PROCESSO,
                                   COALESCE(P.PROCESSODESCONTO, 0) AS PROCESSODESCONTO,
                                   COALESCE(P.PROCESSOFAIXADESCONTO, 0) AS PROCESSOFAIXADESCONTO,
                                   COALESCE(P.PROCESSOFAIXALIMITE, 0) AS PROCESSOFAIXALIMITE,
                                   COALESCE(P.PROCESSOEDICAOFAIXACOMISSAO, 0) AS PROCESSOEDICAOFAIXACOMISSAO,
                                   COALESCE(P.PROCESSOAPROVACAOFAIXACOMISSAO, 0) AS PROCESSOAPROVACAOFAIXACOMISSAO,
                                   COALESCE(P.PROCESSODESCONTOEDADOSCADASTRAIS, 0) AS PROCESSODESCONTOEDADOSCADASTRAIS,
                                   COALESCE(P.PROCESSOFAIXADESCONTOGERAL, 0) AS PROCESSOFAIXADESCONTOGERAL,
                                   COALESCE(P.PROCESSOFAIXADESCONTOSUBGRUPO, 0) AS PROCESSOFAIXADESCONTOSUBGRUPO
                              FROM CONDICAODEPAGAMENTOPROCESSO C
                              JOIN PROCESSO P ON P.IDPROCESSO = C.IDPROCESSO
                             WHERE C.IDCONDICAODEPAGAMENTO = ?
                               AND COALESCE(P.ATIVO, 0) = 1
                             ORDER BY C.IDCONDICAODEPAGAMENTOPROCESSO";
            try
            {
                return await this.SelectAsync<Processo>(sql, IDCondicaoDePagamento);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the first matching process. The result is null both when the ID does not exist
        /// and when the query throws.
        /// </summary>
        public Processo GetProcessoById(long IdProcesso)
        {
            string sql =
                        @"SELECT IDPROCESSO, 
                                   CODIGO,
                                   DESCRICAO,
                                   ATIVO,
                                   PROCESSODESCONTO,
                                   PROCESSOFAIXADESCONTO,
                                   PROCESSOFAIXALIMITE,
                                   PROCESSOEDICAOFAIXACOMISSAO,
                                   PROCESSOAPROVACAOFAIXACOMISSAO,
                                   PROCESSODESCONTOEDADOSCADASTRAIS,
                                   PROCESSOFAIXADESCONTOGERAL,
                                   DATAVALIDADE,
                                   LOCALRESTRITO,
                                   PRECOALVO
                              FROM PROCESSO 
                             WHERE IDPROCESSO = ?";
            try
            {
                return this.Select<Processo>(sql, IdProcesso).FirstOrDefault();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The constant 1 binds to PROCESSOTIPONEGOCIACAO, so only processes marked for negotiation
        /// type qualify. Grouping by IDPROCESSO collapses a process with several matching stages to
        /// one row.
        /// </summary>
        public async Task<List<Processo>> GetProcessoPorTipoNegociacao(long IDCondicaoDePagamento, long IDTipoNegociacao)
        {
            string sql =
                        @"SELECT PROC.IDPROCESSO, 
                                    PROC.DESCRICAO AS PROCESSO
                                   
                               FROM CONDICAODEPAGAMENTOPROCESSO CPP
                               JOIN PROCESSO PROC USING (IDPROCESSO)
                               JOIN ETAPAPROCESSO ET USING (IDPROCESSO)
                               
                              WHERE PROC.PROCESSOTIPONEGOCIACAO = ?
                                AND ET.IDTIPONEGOCIACAOAPROVACAODIRETA = ?
                                AND CPP.IDCONDICAODEPAGAMENTO = ?
                              GROUP BY PROC.IDPROCESSO";
            try
            {
                return await this.SelectAsync<Processo>(sql, new object[] { 1, IDTipoNegociacao, IDCondicaoDePagamento});
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Has no try/catch, so query errors reach the caller. DISTINCT collapses the duplicate
        /// rows produced by several stages or bands of one process. A band with a null start or end
        /// of validity never matches. If several processes qualify, FirstOrDefault takes whichever
        /// the unordered query returns first, and it returns null when none match.
        /// </summary>
        public Processo GetProcessoSegmentacaoPorPotencial(long IDPotencialFaturamentoAnual)
        {
            return this.Select<Processo>(@"SELECT DISTINCT PROCESSO.*
                                         FROM PROCESSO 
                                        INNER JOIN ETAPAPROCESSO USING (IDPROCESSO)
                                        INNER JOIN FAIXADESCONTOSEGMENTACAO USING (IDETAPAPROCESSO)
                                        WHERE COALESCE(PROCESSOAPROVACAOSEGMENTACAOFAIXADESCONTO, 0) = 1
                                          AND IDPOTENCIALFATURAMENTOANUAL = @IDPOTENCIALFATURAMENTOANUAL
                                          AND CURRENT_DATE BETWEEN INICIOVIGENCIA AND FIMVIGENCIA", new object[] { IDPotencialFaturamentoAnual }).FirstOrDefault();
        }
    }
}
