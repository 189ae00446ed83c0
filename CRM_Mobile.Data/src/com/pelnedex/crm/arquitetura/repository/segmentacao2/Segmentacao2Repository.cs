/*
 * Reads customer segmentation data from the local SQLite store through the Select and SelectAsync
 * helpers inherited from Repository, each method issuing one query and mapping rows onto domain
 * objects. The listing methods join each SEGMENTACAO2 row with its economic-potential and
 * purchase-behaviour profiles. The lookup by partner first reads the ANOSEGMENTACAO configuration
 * entry to narrow the period. The discount-range queries and the two existence checks all join
 * CONDICAODEPAGAMENTOPROCESSO with PROCESSO and keep only links whose validity window contains
 * today and whose process has the relevant approval flag at 1. Instance lazily creates one shared
 * object, and the class adds no other fields.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using System.Threading.Tasks;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.segmentacao2;
using com.pelnedex.crm.domain.segmentacao2;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.domain.processo;

using CRM_Mobile.Domain.com.pelnedex.cm.domain.segmentacao2;
using SQLitePCL;

namespace com.pelnedex.crm.arquitetura.repository.segmentacao2
{
    public class Segmentacao2Repository : Repository<Segmentacao2>, ISegmentacao2Repository
    {
        /// <summary>
        /// Backing field for Instance, null until the first read.
        /// </summary>
        static Segmentacao2Repository _Instance;

        public static Segmentacao2Repository Instance
        {
            get
            {
                // Created on the first read and returned by every later read of Instance.
                if (_Instance == null) _Instance = new Segmentacao2Repository();
                return _Instance;
            }
        }

        /// <summary>
        /// Returns every segmentation row with its two profile descriptions. The inner joins drop
        /// rows whose potential or behaviour profile id has no match in its table. The combined
        /// POTENCIALCOMPORTAMENTOCOMPRA label is NULL whenever either description is NULL, because
        /// SQLite's || yields NULL on a NULL operand.
        /// </summary>
        public List<Segmentacao2> findSegmentacao()
        {
            // The array is empty because the query has no ? placeholders.
            object[] Args = { };
            return Select<Segmentacao2>(@"SELECT S.IDSEGMENTACAO2, 
	                                             S.PERIODO,
	                                             S.IDPARCEIRO,
	                                             S.IDPERFILPOTENCIALECONOMICO,
	                                             PE.DESCRICAO AS POTENCIALECONOMICO,
	                                             S.IDPERFILCOMPORTAMENTOCOMPRAS,
	                                             PC.DESCRICAO AS COMPORTAMENTOCOMPRAS,
	                                             S.VISITAS,
	                                             S.IDGRUPOEMPRESARIAL,
	                                             (PE.DESCRICAO || ' - ' || PC.DESCRICAO) AS POTENCIALCOMPORTAMENTOCOMPRA
	                                             
	                                        FROM SEGMENTACAO2 AS S
	                                             INNER JOIN PERFILPOTENCIALECONOMICO PE ON PE.IDPERFILPOTENCIALECONOMICO = S.IDPERFILPOTENCIALECONOMICO
	                                             INNER JOIN PERFILCOMPORTAMENTOCOMPRAS PC ON PC.IDPERFILCOMPORTAMENTOCOMPRAS = S.IDPERFILCOMPORTAMENTOCOMPRAS", Args);
        }

        /// <summary>
        /// Builds the list of potential profiles sorted by the combined label. DISTINCT only
        /// collapses rows that share the same profile, label and period, so one profile can still
        /// appear once per behaviour description and once per period.
        /// </summary>
        public List<Segmentacao2> BuscaSegmentacao()
        {
            object[] Args = { };
            return Select<Segmentacao2>(@"SELECT DISTINCT
                                                 S.IDPERFILPOTENCIALECONOMICO,
                                                 PE.DESCRICAO AS POTENCIALECONOMICO,
                                                 PE.IDPERFILPOTENCIALECONOMICO AS IDPERFILPOTENCIALECONOMICO,
	                                             (PE.DESCRICAO || ' - ' || PC.DESCRICAO) AS POTENCIALCOMPORTAMENTOCOMPRA,
                                                 S.PERIODO
                                            FROM SEGMENTACAO2 AS S
                                                 INNER JOIN PERFILPOTENCIALECONOMICO PE ON PE.IDPERFILPOTENCIALECONOMICO = S.IDPERFILPOTENCIALECONOMICO
                                                 INNER JOIN PERFILCOMPORTAMENTOCOMPRAS PC ON PC.IDPERFILCOMPORTAMENTOCOMPRAS = S.IDPERFILCOMPORTAMENTOCOMPRAS
                                            ORDER BY POTENCIALCOMPORTAMENTOCOMPRA", Args);
        }

        /// <summary>
        /// Looks up the user by id and answers true only when its exibeSegmentacao field equals 1;
        /// any other value gives false.
        /// </summary>
        public bool MostrarComportamento(long IDUsuario) 
        {
            Usuario usuario = Select<Usuario>(@"SELECT * FROM USUARIO WHERE IDUSUARIO = ?", IDUsuario).FirstOrDefault();
            return (usuario.exibeSegmentacao == 1);
	    }

        /// <summary>
        /// Builds the same list as BuscaSegmentacao, optionally limited to periods matching
        /// Periodo. A null, empty or whitespace argument leaves the query unfiltered with no
        /// arguments.
        /// </summary>
        public async Task<List<Segmentacao2>> BuscaSegmentacaoAsync(string Periodo = null)
        {
            object[] Args = { };
            string Where = string.Empty;
            if (!string.IsNullOrWhiteSpace(Periodo))
            {
                // Turns the argument into a LIKE pattern in which each '_' matches one character:
                // two wildcards go in front and two more after every '/'. For example, "A/B"
                // becomes "__A/__B", which matches a stored "xxA/yyB" but not "A/B" itself, since
                // without '%' the pattern must cover the whole value.
                Periodo = "__" + Periodo.Replace("/", "/__");
                Where += " AND S.PERIODO LIKE ? ";
                Args = new object[] { Periodo };
            }

            // WHERE 1 = 1 lets the optional condition be appended starting with AND, whether or
            // not a filter was built.
            return await SelectAsync<Segmentacao2>(@"SELECT DISTINCT
                                                 S.IDPERFILPOTENCIALECONOMICO,
                                                 PE.DESCRICAO AS POTENCIALECONOMICO,
                                                 PE.IDPERFILPOTENCIALECONOMICO AS IDPERFILPOTENCIALECONOMICO,
	                                             (PE.DESCRICAO || ' - ' || PC.DESCRICAO) AS POTENCIALCOMPORTAMENTOCOMPRA,
                                                 S.PERIODO
                                            FROM SEGMENTACAO2 AS S
                                                 INNER JOIN PERFILPOTENCIALECONOMICO PE ON PE.IDPERFILPOTENCIALECONOMICO = S.IDPERFILPOTENCIALECONOMICO
                                                 INNER JOIN PERFILCOMPORTAMENTOCOMPRAS PC ON PC.IDPERFILCOMPORTAMENTOCOMPRAS = S.IDPERFILCOMPORTAMENTOCOMPRAS
                                            WHERE 1 = 1 " + Where + @"
                                            ORDER BY POTENCIALCOMPORTAMENTOCOMPRA", Args);
        }

        /// <summary>
        /// Returns the CONFIGURACOES entry whose CHAVE is ANOSEGMENTACAO, or null when there is
        /// none.
        /// </summary>
        public Configuracao GetAnoSegmentacao()
        {
            return Select<Configuracao>("SELECT * FROM CONFIGURACOES WHERE CHAVE = 'ANOSEGMENTACAO'").FirstOrDefault();
        }

        public Segmentacao2 GetPorIDParceiro(long IDParceiro)
        {
            // The ?. leaves AnoSegmentacao null when the configuration entry is missing, and then
            // no period filter is added.
            string AnoSegmentacao = GetAnoSegmentacao()?.valor;
            string Where = string.Empty;
            // IDParceiro goes first to match the first ? in the query; the year, when present, is
            // appended to match the second.
            List<object> Args = new List<object> { IDParceiro };
            if (!string.IsNullOrEmpty(AnoSegmentacao))
            {
                // The configured value is passed unchanged as the LIKE pattern; unlike
                // BuscaSegmentacaoAsync, no wildcards are added to it here.
                Where = " AND SEG.PERIODO LIKE ?";
                Args.Add(AnoSegmentacao);
            }

            // Left joins keep the segmentation row even when the partner or a profile row is
            // missing, leaving those names NULL. Ordering by PERIODO descending and taking the
            // first row returns the row with the greatest period text, or null if the partner has
            // no matching row.
            return Select<Segmentacao2>(@"SELECT P.NOME AS NOME_PARCEIRO, 
                                                 PCC.DESCRICAO  AS SEGMENTO, 
                                                 PPE.COR AS COR, 
                                                 PPE.DESCRICAO AS POTENCIAL,
                                                 SEG.IDPOTENCIALFATURAMENTOANUAL,
                                                 SEG.PERIODO
                                           FROM SEGMENTACAO2 SEG
                                            LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = SEG.IDPARCEIRO
                                            LEFT JOIN PERFILCOMPORTAMENTOCOMPRAS PCC ON PCC.IDPERFILCOMPORTAMENTOCOMPRAS = SEG.IDPERFILCOMPORTAMENTOCOMPRAS
                                            LEFT JOIN PERFILPOTENCIALECONOMICO PPE ON PPE.IDPERFILPOTENCIALECONOMICO = SEG.IDPERFILPOTENCIALECONOMICO
                                           WHERE SEG.IDPARCEIRO = ?
                                            " + Where + @"
                                            ORDER BY SEG.PERIODO DESC", Args.ToArray()).FirstOrDefault();
        }
        
        /// <summary>
        /// Lists the discount ranges for an annual billing potential under a payment condition,
        /// ordered by FAIXAINICIAL, drawn from processes whose
        /// PROCESSOAPROVACAOSEGMENTACAOFAIXADESCONTO is 1. A range counts only while today lies
        /// between its own start and end, so a NULL FIMVIGENCIA excludes it, whereas a NULL
        /// DATAFIMVIGENCIA on the condition link is treated as open-ended.
        /// </summary>
        public List<FaixaDescontoSegmentacao> GetListFaixaSegmentacao(long IDCondicaoDePagamento, long IDPotencialFaturamentoAnual)
        {
            // The arguments go as potential and then condition, the order of the ? placeholders,
            // which is the reverse of the method's parameters.
            return Select<FaixaDescontoSegmentacao>(@"SELECT FAIXADESCONTOSEGMENTACAO.IDFAIXADESCONTOSEGMENTACAO,
                                                              FAIXADESCONTOSEGMENTACAO.IDETAPAPROCESSO,
                                                              FAIXADESCONTOSEGMENTACAO.IDPOTENCIALFATURAMENTOANUAL,
                                                              FAIXADESCONTOSEGMENTACAO.FAIXAINICIAL,
                                                              FAIXADESCONTOSEGMENTACAO.FAIXAFINAL,
                                                              FAIXADESCONTOSEGMENTACAO.INICIOVIGENCIA,
                                                              FAIXADESCONTOSEGMENTACAO.FIMVIGENCIA
                                                       FROM FAIXADESCONTOSEGMENTACAO 
                                                          INNER JOIN ETAPAPROCESSO USING (IDETAPAPROCESSO)
                                                          INNER JOIN PROCESSO USING (IDPROCESSO)
                                                          INNER JOIN CONDICAODEPAGAMENTOPROCESSO USING (IDPROCESSO)
                                                       WHERE COALESCE(PROCESSO.PROCESSOAPROVACAOSEGMENTACAOFAIXADESCONTO, 0) = 1
                                                         AND FAIXADESCONTOSEGMENTACAO.IDPOTENCIALFATURAMENTOANUAL = ?
                                                         AND CURRENT_DATE BETWEEN FAIXADESCONTOSEGMENTACAO.INICIOVIGENCIA AND FAIXADESCONTOSEGMENTACAO.FIMVIGENCIA
                                                         AND CONDICAODEPAGAMENTOPROCESSO.IDCONDICAODEPAGAMENTO = ?
                                                         AND CURRENT_DATE BETWEEN CONDICAODEPAGAMENTOPROCESSO.DATAINICIOVIGENCIA AND COALESCE(CONDICAODEPAGAMENTOPROCESSO.DATAFIMVIGENCIA, CURRENT_DATE)
                                                       ORDER BY FAIXAINICIAL", new object[] { IDPotencialFaturamentoAnual, IDCondicaoDePagamento });
        }

        /// <summary>
        /// Works like GetListFaixaSegmentacao but is driven by the
        /// PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO flag and further restricted to one product
        /// class, whose id is the third argument.
        /// </summary>
        public async Task<List<FaixaDescontoSegmentacao>> GetListFaixaSegmentacaoClasseProduto(long IDCondicaoDePagamento, long IDPotencialFaturamentoAnual, long IDClasseDeProduto)
        {
            return await SelectAsync<FaixaDescontoSegmentacao>(@"SELECT FAIXADESCONTOSEGMENTACAO.IDFAIXADESCONTOSEGMENTACAO,
                                                              FAIXADESCONTOSEGMENTACAO.IDETAPAPROCESSO,
                                                              FAIXADESCONTOSEGMENTACAO.IDPOTENCIALFATURAMENTOANUAL,
                                                                FAIXADESCONTOSEGMENTACAO.IDCLASSEDEPRODUTO,
                                                              FAIXADESCONTOSEGMENTACAO.FAIXAINICIAL,
                                                              FAIXADESCONTOSEGMENTACAO.FAIXAFINAL,
                                                              FAIXADESCONTOSEGMENTACAO.INICIOVIGENCIA,
                                                              FAIXADESCONTOSEGMENTACAO.FIMVIGENCIA
                                                       FROM FAIXADESCONTOSEGMENTACAO 
                                                          INNER JOIN ETAPAPROCESSO USING (IDETAPAPROCESSO)
                                                          INNER JOIN PROCESSO USING (IDPROCESSO)
                                                          INNER JOIN CONDICAODEPAGAMENTOPROCESSO USING (IDPROCESSO)
                                                       WHERE COALESCE(PROCESSO.PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO, 0) = 1
                                                         AND FAIXADESCONTOSEGMENTACAO.IDPOTENCIALFATURAMENTOANUAL = ?
                                                         AND CURRENT_DATE BETWEEN FAIXADESCONTOSEGMENTACAO.INICIOVIGENCIA AND FAIXADESCONTOSEGMENTACAO.FIMVIGENCIA
                                                         AND CONDICAODEPAGAMENTOPROCESSO.IDCONDICAODEPAGAMENTO = ?
                                                         AND FAIXADESCONTOSEGMENTACAO.IDCLASSEDEPRODUTO = ?
                                                         AND CURRENT_DATE BETWEEN CONDICAODEPAGAMENTOPROCESSO.DATAINICIOVIGENCIA AND COALESCE(CONDICAODEPAGAMENTOPROCESSO.DATAFIMVIGENCIA, CURRENT_DATE)
                                                       ORDER BY FAIXAINICIAL", new object[] { IDPotencialFaturamentoAnual, IDCondicaoDePagamento, IDClasseDeProduto });
        }

        /// <summary>
        /// Returns true when the payment condition is linked, as of today, to at least one process
        /// that has the discount-range approval flag at 1 and ATIVO at 1. A NULL in either flag
        /// counts as 0. Unlike the range queries, this check also requires the process to be
        /// active.
        /// </summary>
        public bool TemProcessoDeSegmentacaoPorCondicaoDePagamento(long IDCondicaoDePagamento)
        {
            return (Select<Processo>(@"SELECT PROCESSO.*
                                      FROM CONDICAODEPAGAMENTOPROCESSO
                                        INNER JOIN PROCESSO USING(IDPROCESSO)
                                      WHERE COALESCE(PROCESSOAPROVACAOSEGMENTACAOFAIXADESCONTO, 0) = 1
                                        AND CURRENT_DATE BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND IDCONDICAODEPAGAMENTO = ?
                                        AND COALESCE(PROCESSO.ATIVO, 0) = 1", IDCondicaoDePagamento).FirstOrDefault() != null);
        }

	    /// <summary>
	    /// Runs the same check as TemProcessoDeSegmentacaoPorCondicaoDePagamento, using the
	    /// product-class approval flag instead.
	    /// </summary>
	    public bool TemProcessoDeSegmentacaoClasseProdutoPorCondicaoDePagamento(long IDCondicaoDePagamento)
	    {
	        return (Select<Processo>(@"SELECT PROCESSO.*
                                      FROM CONDICAODEPAGAMENTOPROCESSO
                                        INNER JOIN PROCESSO USING(IDPROCESSO)
                                      WHERE COALESCE(PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO, 0) = 1
                                        AND CURRENT_DATE BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND IDCONDICAODEPAGAMENTO = ?
                                        AND COALESCE(PROCESSO.ATIVO, 0) = 1", IDCondicaoDePagamento).FirstOrDefault() != null);
	    }

	    /// <summary>
	    /// Fetches the partner's segmentation row for an exact period, or null. A null Periodo is
	    /// sent as an empty string, so it matches only rows whose PERIODO is empty, where a NULL
	    /// comparison would match nothing.
	    /// </summary>
	    public Segmentacao2 GetSegmentacaoPorParceiro(long IDParceiro, string Periodo)
	    {
	        return Select<Segmentacao2>(@"SELECT IDSEGMENTACAO2,
                                                  PERIODO,
                                                  IDPARCEIRO,
                                                  IDPERFILPOTENCIALECONOMICO,
                                                  IDPERFILCOMPORTAMENTOCOMPRAS,
                                                  VISITAS,
                                                  IDGRUPOEMPRESARIAL,
                                                  IDUSUARIO,
                                                  CHAVEERP,
                                                  IDPOTENCIALFATURAMENTOANUAL
                                             FROM SEGMENTACAO2
                                            WHERE IDPARCEIRO = ?
                                              AND PERIODO = ?", new object[] { IDParceiro, Periodo ?? string.Empty }).FirstOrDefault();
	    }
	}
}
