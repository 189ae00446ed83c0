/*
 * Reads approval-process steps from ETAPAPROCESSO, alone or joined with PROCESSO,
 * CONDICAODEPAGAMENTOPROCESSO and TIPONEGOCIACAO, and maps them to EtapaProcesso objects through
 * the Select and SelectAsync helpers of Repository. Lookups go by step id, by process, by payment
 * condition or by negotiation type. Several filter on VERIFICAPEDIDOTROCA = 0 and on process flags
 * such as PROCESSOFAIXALIMITE or PROCESSOFAIXADESCONTOGERAL. Single-row lookups take the first row
 * and yield null when there is none, and the two methods that catch exceptions answer null on any
 * failure. One lazily created instance is shared through Instance.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.etapaprocesso;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.etapaprocesso
{
    public class EtapaProcessoRepository : Repository
    {
        /// <summary>
        /// Set on the first read of Instance and returned on every later read.
        /// </summary>
        private static EtapaProcessoRepository _Instance;

        public static EtapaProcessoRepository Instance
        {
            get
            {
                if (_Instance == null) _Instance = new EtapaProcessoRepository();
                return _Instance;
            }
        }

        /// <summary>
        /// Loads one step by primary key and returns null when the id is not found. Only the listed
        /// columns are read, so a column left out of this list is not filled on the returned
        /// object.
        /// </summary>
        public EtapaProcesso Get(long IDEtapaProcesso)
        {
            return Select<EtapaProcesso>(
                @"SELECT IDETAPAPROCESSO, 
                                                  ASSUNTOEMAIL, 
                                                  CONTEUDOEMAIL, 
                                                  REQUERAPROVACAO, 
                                                  IDPROCESSO, 
                                                  ORDEM, 
                                                  ATIVO, 
                                                  DESCRICAO, 
                                                  NOTIFICARTODOS, 
                                                  APROVACAOHORIZONTAL, 
                                                  DESCONTOMINIMO, 
                                                  DESCONTOMAXIMO, 
                                                  RESPONSAVELTECNICO, 
                                                  APROVACAOINDIVIDUAL, 
                                                  IDTIPONEGOCIACAOAPROVACAODIRETA, 
                                                  ETAPAOBRIGATORIA, 
                                                  OBSERVACAOOBRIGATORIA, 
                                                  EXIBIRDETALHES, 
                                                  VALORINICIALLIMITECREDITOEXCEDIDO, 
                                                  VALORFINALLIMITECREDITOEXCEDIDO, 
                                                  VALORINICIALPEDIDOFAIXACOMISSAO, 
                                                  VALORFINALPEDIDOFAIXACOMISSAO, 
                                                  APROVACAOPORVALOR, 
                                                  VALORLIMITEAPROVACAO, 
                                                  VERIFICAPEDIDOTROCA, 
                                                  CONSIDERARMARGEMNEGATIVA
                                             FROM ETAPAPROCESSO
                                            WHERE IDETAPAPROCESSO = ?", IDEtapaProcesso).FirstOrDefault();

        }

        /// <summary>
        /// Asynchronous twin of Get with the same column list. The two SQL texts are separate
        /// copies, so a change to one must be made to the other.
        /// </summary>
        public async Task<EtapaProcesso> GetAsync(long IDEtapaProcesso)
        {
            return (await SelectAsync<EtapaProcesso>(
                @"SELECT IDETAPAPROCESSO, 
                                                              ASSUNTOEMAIL, 
                                                              CONTEUDOEMAIL, 
                                                              REQUERAPROVACAO, 
                                                              IDPROCESSO, 
                                                              ORDEM, 
                                                              ATIVO, 
                                                              DESCRICAO, 
                                                              NOTIFICARTODOS, 
                                                              APROVACAOHORIZONTAL, 
                                                              DESCONTOMINIMO, 
                                                              DESCONTOMAXIMO, 
                                                              RESPONSAVELTECNICO, 
                                                              APROVACAOINDIVIDUAL, 
                                                              IDTIPONEGOCIACAOAPROVACAODIRETA, 
                                                              ETAPAOBRIGATORIA, 
                                                              OBSERVACAOOBRIGATORIA, 
                                                              EXIBIRDETALHES, 
                                                              VALORINICIALLIMITECREDITOEXCEDIDO, 
                                                              VALORFINALLIMITECREDITOEXCEDIDO, 
                                                              VALORINICIALPEDIDOFAIXACOMISSAO, 
                                                              VALORFINALPEDIDOFAIXACOMISSAO, 
                                                              APROVACAOPORVALOR, 
                                                              VALORLIMITEAPROVACAO, 
                                                              VERIFICAPEDIDOTROCA, 
                                                              CONSIDERARMARGEMNEGATIVA
                                                         FROM ETAPAPROCESSO
                                                        WHERE IDETAPAPROCESSO = ?", IDEtapaProcesso)).FirstOrDefault();

        }


        /// <summary>
        /// MIN skips null DESCONTOMINIMO values and ignores steps with VERIFICAPEDIDOTROCA set; for
        /// example, steps with 5, 2 and null give 2. With no matching step the aggregate still
        /// returns one row whose value is null, so the method returns null rather than 0.
        /// </summary>
        public decimal? findDescontoMinimoPorIDProcesso(long idProcesso)
        {
            return Select<EtapaProcesso>(
                @"SELECT MIN(DESCONTOMINIMO) AS DESCONTOMINIMO
                                             FROM ETAPAPROCESSO 
                                            WHERE VERIFICAPEDIDOTROCA = 0 AND IDPROCESSO = ?"
               , idProcesso).Select(s => s.DescontoMinimo).FirstOrDefault();
        }

        /// <summary>
        /// True when at least one step of the process names idTipoNegociacao as its direct-approval
        /// type. ATIVO is not checked, and SELECT * loads whole rows only so they can be counted.
        /// </summary>
        public bool TipoNegociacaoAprovacaoDireta(long idProcesso, long idTipoNegociacao)
        {
            return Select<EtapaProcesso>(
                @"SELECT * 
                 FROM ETAPAPROCESSO 
                WHERE IDPROCESSO = ?
                  AND IDTIPONEGOCIACAOAPROVACAODIRETA = ?"
              , new object[] { idProcesso, idTipoNegociacao }).Count > 0;
        }

        /// <summary>
        /// Returns the step flagged ETAPAOBRIGATORIA = 1 for the process, or null. The query sets
        /// no order, so with several such steps the database decides which one comes back. The
        /// value-range, approval-by-value and margin columns are not selected, so those properties
        /// are not read here.
        /// </summary>
        internal EtapaProcesso GetEtapaObrigatoriaPorProcesso(long IDProcesso)
        {

            return Select<EtapaProcesso>(
                @"SELECT IDETAPAPROCESSO, 
                                                  ASSUNTOEMAIL, 
                                                  CONTEUDOEMAIL, 
                                                  REQUERAPROVACAO, 
                                                  IDPROCESSO, 
                                                  ORDEM, 
                                                  ATIVO, 
                                                  DESCRICAO, 
                                                  NOTIFICARTODOS, 
                                                  APROVACAOHORIZONTAL, 
                                                  DESCONTOMINIMO, 
                                                  DESCONTOMAXIMO, 
                                                  RESPONSAVELTECNICO, 
                                                  APROVACAOINDIVIDUAL, 
                                                  IDTIPONEGOCIACAOAPROVACAODIRETA, 
                                                  ETAPAOBRIGATORIA, 
                                                  OBSERVACAOOBRIGATORIA, 
                                                  EXIBIRDETALHES,
                                                  VERIFICAPEDIDOTROCA
                                             FROM ETAPAPROCESSO 
                                            WHERE ETAPAOBRIGATORIA = 1 
                                              AND IDPROCESSO = ?", IDProcesso).FirstOrDefault();
        }

        /// <summary>
        /// Lists steps of active processes marked PROCESSOFAIXALIMITE that are tied to the payment
        /// condition through CONDICAODEPAGAMENTOPROCESSO, skipping steps with VERIFICAPEDIDOTROCA
        /// set. Null credit-limit range ends come back as 0, so an unset range reads as 0 to 0. The
        /// process link is matched by condition only, with no vigency dates.
        /// </summary>
        public List<EtapaProcesso> GetEtapasProcessoFaixaLimite(long IdCondicaoDePagamento)
        {
            return Select<EtapaProcesso>(
                @"SELECT EP.IDETAPAPROCESSO,
                                                  EP.DESCRICAO,
                                                  COALESCE(EP.VALORINICIALLIMITECREDITOEXCEDIDO, 0) AS VALORINICIALLIMITECREDITOEXCEDIDO,
                                                  COALESCE(EP.VALORFINALLIMITECREDITOEXCEDIDO, 0) AS VALORFINALLIMITECREDITOEXCEDIDO
                                             FROM ETAPAPROCESSO EP
                                            INNER JOIN PROCESSO PRO USING (IDPROCESSO)
                                            INNER JOIN CONDICAODEPAGAMENTOPROCESSO CPP USING (IDPROCESSO)
                                            WHERE PRO.ATIVO = 1
                                              AND EP.VERIFICAPEDIDOTROCA = 0 
                                              AND PRO.PROCESSOFAIXALIMITE = 1
                                              AND CPP.IDCONDICAODEPAGAMENTO = ?", IdCondicaoDePagamento);
        }

        /// <summary>
        /// Lists every step of the process, active or not, turning nullable flags and values into 0
        /// through COALESCE. A step with no direct-approval type gets
        /// IDTIPONEGOCIACAOAPROVACAODIRETA -1. Because the LEFT JOIN then finds no TIPONEGOCIACAO,
        /// its TIPONEGOCIACAOAPROVACAODIRETA description is null. No ORDER BY is given, so ORDEM is
        /// returned but not used for sorting.
        /// </summary>
        public List<EtapaProcesso> GetEtapasProcesso(long IdProcesso)
        {
            return Select<EtapaProcesso>(
            @"SELECT ETAPAPROCESSO.IDETAPAPROCESSO,
                                                  ETAPAPROCESSO.ASSUNTOEMAIL,
                                                  ETAPAPROCESSO.CONTEUDOEMAIL,
                                                  ETAPAPROCESSO.REQUERAPROVACAO,
                                                  ETAPAPROCESSO.ORDEM,
                                                  ETAPAPROCESSO.IDPROCESSO,
                                                  ETAPAPROCESSO.ATIVO,
                                                  ETAPAPROCESSO.DESCRICAO,
                                                  ETAPAPROCESSO.VERIFICAPEDIDOTROCA,
                                                  COALESCE(ETAPAPROCESSO.NOTIFICARTODOS, 0) AS NOTIFICARTODOS,
                                                  COALESCE(ETAPAPROCESSO.APROVACAOHORIZONTAL, 0) AS APROVACAOHORIZONTAL,
                                                  COALESCE(ETAPAPROCESSO.APROVACAOINDIVIDUAL, 0) AS APROVACAOINDIVIDUAL,
                                                  COALESCE(ETAPAPROCESSO.DESCONTOMINIMO, 0) AS DESCONTOMINIMO,
                                                  COALESCE(ETAPAPROCESSO.DESCONTOMAXIMO, 0) AS DESCONTOMAXIMO,
                                                  COALESCE(ETAPAPROCESSO.RESPONSAVELTECNICO, 0) AS RESPONSAVELTECNICO,
                                                  TIPONEGOCIACAO.DESCRICAO AS TIPONEGOCIACAOAPROVACAODIRETA,
                                                  COALESCE(ETAPAPROCESSO.IDTIPONEGOCIACAOAPROVACAODIRETA, -1) AS IDTIPONEGOCIACAOAPROVACAODIRETA,
                                                  COALESCE(ETAPAPROCESSO.ETAPAOBRIGATORIA, 0) AS ETAPAOBRIGATORIA,
                                                  COALESCE(ETAPAPROCESSO.OBSERVACAOOBRIGATORIA, 0) AS OBSERVACAOOBRIGATORIA,
                                                  COALESCE(ETAPAPROCESSO.EXIBIRDETALHES, 0) AS EXIBIRDETALHES,
                                                  COALESCE(ETAPAPROCESSO.VALORINICIALLIMITECREDITOEXCEDIDO, 0) AS VALORINICIALLIMITECREDITOEXCEDIDO,
                                                  COALESCE(ETAPAPROCESSO.VALORFINALLIMITECREDITOEXCEDIDO, 0) AS VALORFINALLIMITECREDITOEXCEDIDO,
                                                  COALESCE(ETAPAPROCESSO.VALORINICIALPEDIDOFAIXACOMISSAO, 0) AS VALORINICIALPEDIDOFAIXACOMISSAO,
                                                  COALESCE(ETAPAPROCESSO.VALORFINALPEDIDOFAIXACOMISSAO, 0) AS VALORFINALPEDIDOFAIXACOMISSAO
                                             FROM ETAPAPROCESSO
                                             LEFT JOIN TIPONEGOCIACAO ON TIPONEGOCIACAO.IDTIPONEGOCIACAO = ETAPAPROCESSO.IDTIPONEGOCIACAOAPROVACAODIRETA
                                            WHERE ETAPAPROCESSO.IDPROCESSO = ?", IdProcesso);
        }

        /// <summary>
        /// Finds the step whose DESCONTOMINIMO to DESCONTOMAXIMO range contains descontoGeral. It
        /// searches processes marked PROCESSOFAIXADESCONTOGERAL whose link to the payment condition
        /// is in force today, where a null DATAFIMVIGENCIA means open-ended. BETWEEN includes both
        /// ends, so with ranges 0 to 5 and 5 to 10 a discount of 5 matches both, and with no ORDER
        /// BY the first row returned wins.
        /// </summary>
        public async Task<EtapaProcesso> GetFaixaDescontoGeralPorCondicaoDePagamentoEDescontoAsync(long IDCondicaoDePagamento, decimal descontoGeral)
        {
            string selectFaixa = string.Format(@"SELECT P.IDPROCESSO AS IDPROCESSO, 
                                  P.DESCRICAO AS DESCRICAO,
                                  EP.IDETAPAPROCESSO AS IDETAPAPROCESSO,
                                  EP.DESCONTOMINIMO AS DESCONTOMINIMO,
                                  EP.DESCONTOMAXIMO AS DESCONTOMAXIMO
                             FROM ETAPAPROCESSO EP
                            INNER JOIN PROCESSO P ON P.IDPROCESSO = EP.IDPROCESSO
                            INNER JOIN CONDICAODEPAGAMENTOPROCESSO CDPP ON CDPP.IDPROCESSO = EP.IDPROCESSO
                            WHERE P.PROCESSOFAIXADESCONTOGERAL = 1
                              AND CDPP.IDCONDICAODEPAGAMENTO = ?
                              AND EP.VERIFICAPEDIDOTROCA = 0 
                              AND CURRENT_DATE BETWEEN DATE(CDPP.DATAINICIOVIGENCIA) AND COALESCE(DATE(CDPP.DATAFIMVIGENCIA), CURRENT_DATE)
                              AND ? BETWEEN EP.DESCONTOMINIMO AND EP.DESCONTOMAXIMO");
            try
            {
                // Parameters follow the placeholder order: condition first, discount second. Any
                // exception during the query yields null, the same answer as no matching range.
                return (await SelectAsync<EtapaProcesso>(selectFaixa, new object[] { IDCondicaoDePagamento, descontoGeral })).FirstOrDefault();

            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Lists active steps of active processes marked PROCESSOTIPONEGOCIACAO whose
        /// direct-approval type is IDTipoNegociacao and whose process is linked to the payment
        /// condition. PROCESSO carries the process description, and the link is matched without
        /// vigency dates.
        /// </summary>
        public async Task<List<EtapaProcesso>> GetListPorTipoNegociacao(long IDCondicaoDePagamento, long IDTipoNegociacao)
        {
            string select = string.Format(@"SELECT PROC.IDPROCESSO, 
                                    PROC.DESCRICAO AS PROCESSO, 
                                    ET.IDTIPONEGOCIACAOAPROVACAODIRETA AS IDTIPONEGOCIACAOAPROVACAODIRETA,
                                    ET.IDETAPAPROCESSO
                               FROM CONDICAODEPAGAMENTOPROCESSO CPP
                               JOIN PROCESSO PROC USING (IDPROCESSO)
                               JOIN ETAPAPROCESSO ET USING (IDPROCESSO)
                               
                              WHERE PROC.PROCESSOTIPONEGOCIACAO = 1
                                AND ET.IDTIPONEGOCIACAOAPROVACAODIRETA = ?
                                AND CPP.IDCONDICAODEPAGAMENTO = ?
                                AND ET.ATIVO = 1
                                AND PROC.ATIVO = 1");
            try
            {
                // The array puts IDTipoNegociacao first, the reverse of the method's parameters,
                // because that placeholder comes first in the SQL. On any exception the method
                // returns null instead of a list, so callers must expect null as well as an empty
                // list.
                return await SelectAsync<EtapaProcesso>(select, new object[] { IDTipoNegociacao, IDCondicaoDePagamento });
            }
            catch (Exception) { return null; }
        }
    }
}
