/*
 * Reads and writes process steps (EtapaProcesso) and finds the steps a user or payment condition
 * can use for various approval rules. Each query method opens an ISQLQuery from this DAO's
 * TransactionDB, sets the SQL text, binds named parameters and maps the rows to EtapaProcesso
 * through Open. Most lookups share one shape: the process must be active and carry a given flag,
 * and it must be linked to the payment condition with today inside that link's validity window.
 * The step must also be reachable from a user through its roles. Salvar assigns a new key from the
 * controller before saving.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class EtapaProcessoDAO : AbstractDAO<EtapaProcesso>
    {
        /// <summary>
        /// Both arguments default to null and are forwarded unchanged to AbstractDAO, so any
        /// handling of a missing transaction or controller lives in the base class.
        /// </summary>
        public EtapaProcessoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) 
        { 
        }
        
        /// <summary>
        /// Lookup by primary key is left entirely to GetGeneric; no SQL is built here.
        /// </summary>
        public EtapaProcesso Get(long IDEtapaProcesso)
        {
            return this.GetGeneric(IDEtapaProcesso);
        }

        public List<EtapaProcesso> GetListByIDProcesso(long IDProcesso)
        {
            // The query is created from this DAO's TransactionDB, and the using block disposes it
            // only after Open has returned the materialised list.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column list comes from GetStringPersistableAttributes, so it follows the
                // EtapaProcesso mapping rather than a fixed list; the ID is bound as a parameter,
                // not concatenated.
                oSQL.SQL = "SELECT " + this.GetStringPersistableAttributes() + " FROM ETAPAPROCESSO WHERE IDPROCESSO = @IDPROCESSO";
                oSQL.ParamByName["IDPROCESSO"] = IDProcesso;

                return oSQL.Open<EtapaProcesso>();
            }
        }

        public void Salvar(EtapaProcesso EtapaProcesso)
        {
            // -1 marks an unsaved step: it gets the next key for ETAPAPROCESSO before SaveChanges
            // runs, so the entity already carries its ID when persisted. Any other value is saved
            // under the ID it has.
            if (EtapaProcesso.IDEtapaProcesso == -1)
                EtapaProcesso.IDEtapaProcesso = Controller.GetNextID("ETAPAPROCESSO");

            this.SaveChanges(EtapaProcesso);
        }

        public void Excluir(long IDEtapaProcesso)
        {
            // Deletion by key goes straight to the base Remove.
            base.Remove(IDEtapaProcesso);
        }

        /// <summary>
        /// Returns the steps flagged for exchange-order checks that the user holds a role on, for a
        /// payment condition currently linked to a discount-range or segmentation process.
        /// </summary>
        public List<EtapaProcesso> GetEtapaTrocaPorCondicaoDePagamentoEUsuario(long IDCondicaoDePagamento, long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // USING joins on the equally named column, so EP, PRO and CPP meet on IDPROCESSO,
                // EPP on IDETAPAPROCESSO and PPU on IDPAPELPROCESSO. DISTINCT collapses the copies
                // that appear when the user has several roles on one step. The process qualifies
                // if any one of the five flags is 1. A null DATAFIMVIGENCIA becomes today, so an
                // open-ended link stays valid from its start date on. Null discount bounds come
                // back as 0, while VALORLIMITEAPROVACAO is returned as stored.
                oSQL.SQL = @"SELECT DISTINCT EP.IDETAPAPROCESSO, 
                                    EP.DESCRICAO,
                                    PRO.IDPROCESSO,
                                    PRO.DESCRICAO AS PROCESSO,
                                    COALESCE(EP.DESCONTOMINIMO, 0) AS DESCONTOMINIMO,
                                    COALESCE(EP.DESCONTOMAXIMO, 0) AS DESCONTOMAXIMO,
                                    EP.VALORLIMITEAPROVACAO
                               FROM ETAPAPROCESSO EP
                              INNER JOIN PROCESSO PRO USING (IDPROCESSO)
                              INNER JOIN CONDICAODEPAGAMENTOPROCESSO CPP USING (IDPROCESSO)
                              INNER JOIN ETAPAPAPELPROCESSO EPP USING (IDETAPAPROCESSO)
                              INNER JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                              WHERE PRO.ATIVO = 1
                                AND (PRO.PROCESSOFAIXADESCONTOGERAL = 1 
                                  OR PRO.PROCESSOFAIXADESCONTO = 1
                                  OR PRO.PROCESSOFAIXADESCONTOSUBGRUPO = 1
                                  OR PRO.PROCESSOAPROVACAOSEGMENTACAOFAIXADESCONTO = 1
                                  OR PRO.PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO = 1)
                                AND PPU.IDUSUARIO = @IDUSUARIO
                                AND EP.VERIFICAPEDIDOTROCA = 1
                                AND CPP.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                                AND CURRENT_DATE BETWEEN CPP.DATAINICIOVIGENCIA AND COALESCE(CPP.DATAFIMVIGENCIA, CURRENT_DATE)";
                // Parameter names must match the @ placeholders in the text above.
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;

                return oSQL.Open<EtapaProcesso>();
            }
        }

        /// <summary>
        /// Same role, process and payment-condition filters as the exchange query, but only for
        /// processes flagged PROCESSOTIPONEGOCIACAO and only for steps whose direct-approval
        /// negotiation type equals IDTipoNegociacao.
        /// </summary>
        public List<EtapaProcesso> GetEtapaTipoNegociacaoPorCondicaoDePagamentoEUsuario(long IDCondicaoDePagamento, long IDUsuario, long IDTipoNegociacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // There is no DISTINCT here, so a step appears once for each role the user holds
                // on it. IDTIPONEGOCIACAOAPROVACAODIRETA is both filtered on and selected, so
                // every returned row carries the requested type.
                oSQL.SQL = @"SELECT EP.IDETAPAPROCESSO, 
                                    EP.DESCRICAO,
                                    PRO.IDPROCESSO,
                                    PRO.DESCRICAO AS PROCESSO,
                                    COALESCE(EP.DESCONTOMINIMO, 0) AS DESCONTOMINIMO,
                                    COALESCE(EP.DESCONTOMAXIMO, 0) AS DESCONTOMAXIMO,
                                    EP.VALORLIMITEAPROVACAO,
                                    EP.IDTIPONEGOCIACAOAPROVACAODIRETA
                               FROM ETAPAPROCESSO EP
                              INNER JOIN PROCESSO PRO USING (IDPROCESSO)
                              INNER JOIN CONDICAODEPAGAMENTOPROCESSO CPP USING (IDPROCESSO)
                              INNER JOIN ETAPAPAPELPROCESSO EPP USING (IDETAPAPROCESSO)
                              INNER JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                              WHERE PRO.ATIVO = 1
                                AND PRO.PROCESSOTIPONEGOCIACAO = 1 
                                AND PPU.IDUSUARIO = @IDUSUARIO
                                AND EP.IDTIPONEGOCIACAOAPROVACAODIRETA = @IDTIPONEGOCIACAO
                                AND CPP.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                                AND CURRENT_DATE BETWEEN CPP.DATAINICIOVIGENCIA AND COALESCE(CPP.DATAFIMVIGENCIA, CURRENT_DATE)";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                oSQL.ParamByName["IDTIPONEGOCIACAO"] = IDTipoNegociacao;
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;

                return oSQL.Open<EtapaProcesso>();
            }
        }

        /// <summary>
        /// Returns the user's steps in active credit-limit-range processes (PROCESSOFAIXALIMITE)
        /// for the payment condition. Each step brings its exceeded-credit start and end values,
        /// with nulls read as 0.
        /// </summary>
        public List<EtapaProcesso> GetEtapasProcessoFaixaLimite(long IDCondicaoDePagamento, long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only the range columns and the step and process identity are selected, so other
                // EtapaProcesso properties are not filled from this query.
                oSQL.SQL = @"SELECT EP.IDETAPAPROCESSO,
                                    EP.DESCRICAO,
                                    PRO.IDPROCESSO,
                                    PRO.DESCRICAO AS PROCESSO,
                                    COALESCE(EP.VALORINICIALLIMITECREDITOEXCEDIDO, 0) AS VALORINICIALLIMITECREDITOEXCEDIDO,
                                    COALESCE(EP.VALORFINALLIMITECREDITOEXCEDIDO, 0) AS VALORFINALLIMITECREDITOEXCEDIDO
                               FROM ETAPAPROCESSO EP
                              INNER JOIN PROCESSO PRO USING (IDPROCESSO)
                              INNER JOIN CONDICAODEPAGAMENTOPROCESSO CPP USING (IDPROCESSO)
                              INNER JOIN ETAPAPAPELPROCESSO EPP USING (IDETAPAPROCESSO)
                              INNER JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                              WHERE PRO.ATIVO = 1
                                AND PRO.PROCESSOFAIXALIMITE = 1
                                AND PPU.IDUSUARIO = @IDUSUARIO
                                AND CPP.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                                AND CURRENT_DATE BETWEEN CPP.DATAINICIOVIGENCIA AND COALESCE(CPP.DATAFIMVIGENCIA, CURRENT_DATE)";

                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.Open<EtapaProcesso>();
            }
        }

        /// <summary>
        /// Returns the user's steps in active commission-range approval processes for the payment
        /// condition, each with its order-value range for the commission band.
        /// </summary>
        public List<EtapaProcesso> GetEtapasProcessoAprovacaoComissao(long IDCondicaoDePagamento, long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // A missing bound comes back as 0, so a step with neither value set reads as a 0
                // to 0 range.
                oSQL.SQL = @"SELECT EP.IDETAPAPROCESSO,
                                    EP.DESCRICAO,
                                    PRO.IDPROCESSO,
                                    PRO.DESCRICAO AS PROCESSO,
                                    COALESCE(EP.VALORINICIALPEDIDOFAIXACOMISSAO, 0) AS VALORINICIALPEDIDOFAIXACOMISSAO,
                                    COALESCE(EP.VALORFINALPEDIDOFAIXACOMISSAO, 0) AS VALORFINALPEDIDOFAIXACOMISSAO
                               FROM ETAPAPROCESSO EP
                              INNER JOIN PROCESSO PRO USING (IDPROCESSO)
                              INNER JOIN CONDICAODEPAGAMENTOPROCESSO CPP USING (IDPROCESSO)
                              INNER JOIN ETAPAPAPELPROCESSO EPP USING (IDETAPAPROCESSO)
                              INNER JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                              WHERE PRO.ATIVO = 1
                                AND PRO.PROCESSOAPROVACAOFAIXACOMISSAO = 1
                                AND PPU.IDUSUARIO = @IDUSUARIO
                                AND CPP.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                                AND CURRENT_DATE BETWEEN CPP.DATAINICIOVIGENCIA AND COALESCE(CPP.DATAFIMVIGENCIA, CURRENT_DATE)";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;

                return oSQL.Open<EtapaProcesso>();
            }
        }

        /// <summary>
        /// Narrower form of the exchange query: only processes flagged PROCESSOFAIXADESCONTOGERAL
        /// count, and there is no VERIFICAPEDIDOTROCA requirement.
        /// </summary>
        public List<EtapaProcesso> GetFaixaDescontoGeralPorCondicaoDePagamentoEUsuario(long IDCondicaoDePagamento, long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The selected columns match the exchange query, so callers can treat both results
                // alike; without DISTINCT, repeated roles give repeated rows.
                oSQL.SQL = @"SELECT EP.IDETAPAPROCESSO, 
                                    EP.DESCRICAO,
                                    PRO.IDPROCESSO,
                                    PRO.DESCRICAO AS PROCESSO,
                                    COALESCE(EP.DESCONTOMINIMO, 0) AS DESCONTOMINIMO,
                                    COALESCE(EP.DESCONTOMAXIMO, 0) AS DESCONTOMAXIMO,
                                    EP.VALORLIMITEAPROVACAO
                               FROM ETAPAPROCESSO EP
                              INNER JOIN PROCESSO PRO USING (IDPROCESSO)
                              INNER JOIN CONDICAODEPAGAMENTOPROCESSO CPP USING (IDPROCESSO)
                              INNER JOIN ETAPAPAPELPROCESSO EPP USING (IDETAPAPROCESSO)
                              INNER JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                              WHERE PRO.ATIVO = 1
                                AND PRO.PROCESSOFAIXADESCONTOGERAL = 1
                                AND PPU.IDUSUARIO = @IDUSUARIO
                                AND CPP.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                                AND CURRENT_DATE BETWEEN CPP.DATAINICIOVIGENCIA AND COALESCE(CPP.DATAFIMVIGENCIA, CURRENT_DATE)";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;

                return oSQL.Open<EtapaProcesso>();
            }
        }

        /// <summary>
        /// Lists the steps of active subgroup-margin processes that have a margin range valid today
        /// and an active role with at least one user, for the payment condition. Passing
        /// IDClasseDeProduto narrows the result to ranges of that product class.
        /// </summary>
        public List<EtapaProcesso> GetEtapasProcessoFaixaMargemSubGrupoProduto(long IDCondicaoDePagamento, long? IDClasseDeProduto = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The filters sit in the ON clauses. The PPU join only requires that some user
                // holds the role; no particular user is matched. The range window has no COALESCE,
                // so a range with a null end date fails BETWEEN and its step is left out. DISTINCT
                // removes duplicates from several ranges or roles per step.
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("EP") + @",
                                              PRO.IDPROCESSO,
                                              PRO.DESCRICAO AS PROCESSO
                                FROM ETAPAPROCESSO EP
                               INNER JOIN PROCESSO PRO ON PRO.IDPROCESSO = EP.IDPROCESSO
                                                      AND PRO.PROCESSOFAIXAMARGEMSUBGRUPO = 1
                                                      AND PRO.ATIVO = 1
                               INNER JOIN FAIXAMARGEMSUBGRUPOPRODUTO F ON F.IDETAPAPROCESSO = EP.IDETAPAPROCESSO
                                                                      AND CURRENT_DATE BETWEEN F.DATAINICIOVIGENCIA AND F.DATAFIMVIGENCIA
                               INNER JOIN CONDICAODEPAGAMENTOPROCESSO CPP ON CPP.IDPROCESSO = PRO.IDPROCESSO
                                                                         AND CURRENT_DATE BETWEEN CPP.DATAINICIOVIGENCIA AND COALESCE(CPP.DATAFIMVIGENCIA, CURRENT_DATE)
                               INNER JOIN ETAPAPAPELPROCESSO EPP ON EPP.IDETAPAPROCESSO = EP.IDETAPAPROCESSO
                                                                AND EPP.ATIVO = 1
                               INNER JOIN PAPELPROCESSOUSUARIO PPU ON PPU.IDPAPELPROCESSO = EPP.IDPAPELPROCESSO
                               WHERE CPP.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO";
                // Without a product class the clause and its parameter are both skipped, and
                // ranges of every class qualify.
                if (IDClasseDeProduto != null)
                {
                    oSQL.SQL += " AND F.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO";
                    oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto.Value;
                }
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;

                return oSQL.Open<EtapaProcesso>();
            }
        }

        /// <summary>
        /// Same shape as the subgroup query, but the ranges come from FAIXAMARGEMTABELADEPRECO and
        /// are matched to one price table.
        /// </summary>
        public List<EtapaProcesso> GetEtapasProcessoFaixaMargemTabelaDePreco(long IDCondicaoDePagamento, long? IDTabelaDePreco = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // As in the subgroup query, the PPU join checks only that some user holds an
                // active role on the step, and a range needs both vigency dates set to pass.
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("EP") + @",
                                              PRO.IDPROCESSO,
                                              PRO.DESCRICAO AS PROCESSO
                                FROM ETAPAPROCESSO EP
                               INNER JOIN PROCESSO PRO ON PRO.IDPROCESSO = EP.IDPROCESSO
                                                      AND PRO.PROCESSOFAIXAMARGEMTABELADEPRECO = 1
                                                      AND PRO.ATIVO = 1
                               INNER JOIN FAIXAMARGEMTABELADEPRECO F ON F.IDETAPAPROCESSO = EP.IDETAPAPROCESSO
                                                                      AND CURRENT_DATE BETWEEN F.DATAINICIOVIGENCIA AND F.DATAFIMVIGENCIA
                               INNER JOIN CONDICAODEPAGAMENTOPROCESSO CPP ON CPP.IDPROCESSO = PRO.IDPROCESSO
                                                                         AND CURRENT_DATE BETWEEN CPP.DATAINICIOVIGENCIA AND COALESCE(CPP.DATAFIMVIGENCIA, CURRENT_DATE)
                               INNER JOIN ETAPAPAPELPROCESSO EPP ON EPP.IDETAPAPROCESSO = EP.IDETAPAPROCESSO
                                                                AND EPP.ATIVO = 1
                               INNER JOIN PAPELPROCESSOUSUARIO PPU ON PPU.IDPAPELPROCESSO = EPP.IDPAPELPROCESSO
                               WHERE F.IDTABELADEPRECO = @IDTABELADEPRECO
                                 AND CPP.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO";
                // The price-table filter is written into the SQL unconditionally, so the parameter
                // is bound even when IDTabelaDePreco is null.
                oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;

                return oSQL.Open<EtapaProcesso>();
            }
        }

        /// <summary>
        /// Returns steps of active segmentation discount-range processes whose ranges in
        /// FAIXADESCONTOSEGMENTACAO are valid today and match the given annual billing potential,
        /// for the payment condition.
        /// </summary>
        public List<EtapaProcesso> GetEtapasProcessoSegmentacao(long IDCondicaoDePagamento, long IDPotencialFaturamentoAnual)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The segmentation ranges use INICIOVIGENCIA and FIMVIGENCIA rather than the
                // DATA-prefixed names of the margin tables, and no user is matched.
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("EP") + @",
                                              PRO.IDPROCESSO,
                                              PRO.DESCRICAO AS PROCESSO
                                FROM ETAPAPROCESSO EP
                               INNER JOIN PROCESSO PRO ON PRO.IDPROCESSO = EP.IDPROCESSO
                                                      AND PRO.PROCESSOAPROVACAOSEGMENTACAOFAIXADESCONTO = 1
                                                      AND PRO.ATIVO = 1
                               INNER JOIN FAIXADESCONTOSEGMENTACAO F ON F.IDETAPAPROCESSO = EP.IDETAPAPROCESSO
                                                                      AND CURRENT_DATE BETWEEN F.INICIOVIGENCIA AND F.FIMVIGENCIA
                               INNER JOIN CONDICAODEPAGAMENTOPROCESSO CPP ON CPP.IDPROCESSO = PRO.IDPROCESSO
                                                                         AND CURRENT_DATE BETWEEN CPP.DATAINICIOVIGENCIA AND COALESCE(CPP.DATAFIMVIGENCIA, CURRENT_DATE)
                               INNER JOIN ETAPAPAPELPROCESSO EPP ON EPP.IDETAPAPROCESSO = EP.IDETAPAPROCESSO
                                                                AND EPP.ATIVO = 1
                               INNER JOIN PAPELPROCESSOUSUARIO PPU ON PPU.IDPAPELPROCESSO = EPP.IDPAPELPROCESSO
                               WHERE CPP.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO";
                
                // The billing-potential filter is appended after the base text; both it and the
                // payment condition are always required.
                oSQL.SQL += " AND F.IDPOTENCIALFATURAMENTOANUAL = @IDPOTENCIALFATURAMENTOANUAL";
                oSQL.ParamByName["IDPOTENCIALFATURAMENTOANUAL"] = IDPotencialFaturamentoAnual;
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;

                return oSQL.Open<EtapaProcesso>();
            }
        }

        /// <summary>
        /// Like GetEtapasProcessoSegmentacao, but for processes flagged
        /// PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO. It also requires the range to match a
        /// product class and, when IDUsuario is given, the step to be reachable by that user.
        /// </summary>
        public List<EtapaProcesso> GetEtapasProcessoSegmentacaoClasseProduto(long IDCondicaoDePagamento, long IDPotencialFaturamentoAnual, long IDClasseDeProduto, long? IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The user clause is concatenated into the text only when IDUsuario has a value.
                // Without it, any user holding an active role on the step is enough.
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("EP") + @",
                                              PRO.IDPROCESSO,
                                              PRO.DESCRICAO AS PROCESSO
                                FROM ETAPAPROCESSO EP
                               INNER JOIN PROCESSO PRO ON PRO.IDPROCESSO = EP.IDPROCESSO
                                                      AND PRO.PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO = 1
                                                      AND PRO.ATIVO = 1
                               INNER JOIN FAIXADESCONTOSEGMENTACAO F ON F.IDETAPAPROCESSO = EP.IDETAPAPROCESSO
                                                                      AND CURRENT_DATE BETWEEN F.INICIOVIGENCIA AND F.FIMVIGENCIA
                               INNER JOIN CONDICAODEPAGAMENTOPROCESSO CPP ON CPP.IDPROCESSO = PRO.IDPROCESSO
                                                                         AND CURRENT_DATE BETWEEN CPP.DATAINICIOVIGENCIA AND COALESCE(CPP.DATAFIMVIGENCIA, CURRENT_DATE)
                               INNER JOIN ETAPAPAPELPROCESSO EPP ON EPP.IDETAPAPROCESSO = EP.IDETAPAPROCESSO
                                                                AND EPP.ATIVO = 1
                               INNER JOIN PAPELPROCESSOUSUARIO PPU ON PPU.IDPAPELPROCESSO = EPP.IDPAPELPROCESSO
                               WHERE CPP.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                                 AND F.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                                 " + (IDUsuario.HasValue ? " AND PPU.IDUSUARIO = @IDUSUARIO" : string.Empty);
                
                // Appended after the optional user clause, so the final text ends with the
                // billing-potential condition whichever branch ran.
                oSQL.SQL += " AND F.IDPOTENCIALFATURAMENTOANUAL = @IDPOTENCIALFATURAMENTOANUAL";
                oSQL.ParamByName["IDPOTENCIALFATURAMENTOANUAL"] = IDPotencialFaturamentoAnual;
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;
                // The user parameter is bound under the same condition that added its placeholder,
                // so the text and parameters stay in step.
                if (IDUsuario.HasValue) 
                    oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.Open<EtapaProcesso>();
            }
        }
    }
}
