/*
 * Reads and writes credit proposals (PROPOSTACREDITO) and their link rows (PROPOSTACREDITOVINCULO)
 * for the class's AbstractDAO base. Most methods open an ISQLQuery bound to the shared
 * TransactionDB, set hand-written SQL and named parameters, then either map rows onto
 * PropostaCredito or PropostaCreditoVinculo or run ExecSQL. Salvar, AlterarSituacao, GetAsync and
 * Excluir instead delegate to the generic base helpers. Several list queries build their WHERE
 * clause from optional filters and read the current user id from the Contexto singleton, so
 * results depend on who is logged in.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using static CRM.DAO.Contexto;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace CRM.DAO.dao { public class PropostaCreditoDAO : AbstractDAO<PropostaCredito>
    {
        /// <summary>
        /// Both dependencies are optional and go straight to the base class. Every query below
        /// opens its ISQLQuery on this.TransactionDB, so a caller that passes a transaction makes
        /// all these reads and writes take part in it.
        /// </summary>
        public PropostaCreditoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Loads a proposal by primary key through the base class's generic lookup rather than the
        /// hand-written SELECTs below. Because of that, the joined display names (partner, user,
        /// bank and so on) are not filled in by this SQL.
        /// </summary>
        public async Task<PropostaCredito> GetAsync(Int64 IDPropostaCredito)
        {
            return await this.GetGenericAsync(IDPropostaCredito);
        }

        /// <summary>
        /// Lists proposals owned by a set of users, with the partner, user, modality, bank and
        /// category descriptions joined in, plus the forecast date and situation description from
        /// the latest history row. Status and TPIntegracao are optional filters; an empty or null
        /// user list falls back to the current user alone.
        /// </summary>
        public List<PropostaCredito> GetListPropostaCreditoByHierarquiaUsuario(int? Status = null, string TPIntegracao = null, List<long> idsUsuarios = null)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                string filtro = string.Empty;
                // A null Status or a Status of 0 means no situation filter. Any other value is
                // written straight into the SQL text, so Status = 2 becomes " AND P.SITUACAO = 2".
                if (Status.HasValue && Status != 0)
                {
                    filtro = " AND P.SITUACAO = " + Status;
                }

                // The raw integration type is kept in tipoIntegracao because the parameter itself
                // is reused on the next lines to hold a SQL fragment. The later check at 78 has to
                // test this saved copy to decide whether to bind @TIPOINTEGRACAO.
                string tipoIntegracao = TPIntegracao;
                if (TPIntegracao != null && TPIntegracao != "")
                {
                    // From here on, TPIntegracao holds either the condition text or its original
                    // null or empty value. Concatenating null or "" into the query adds nothing,
                    // so the WHERE clause simply has no integration-type condition.
                    TPIntegracao = " AND E.TIPOINTEGRACAO = @TIPOINTEGRACAO";
                }

                // With no ids given, the query is limited to the logged-in user. This also keeps
                // the IN list below from ever being empty, which would produce "IN ()".
                if (idsUsuarios == null || idsUsuarios.Count == 0)
                {
                    idsUsuarios = new List<long>() { Contexto.Instance.IDUsuario };
                }

                // The H join picks one history row per proposal: the newest by DATAHORAALTERACAO
                // (ORDER BY ... DESC LIMIT 1). Proposals without history keep null H and M
                // columns. The WHERE tests on B.ATIVO and B.IDUSUARIO drop any proposal whose user
                // row is missing, because the LEFT JOIN leaves B null and both tests are then
                // false. The ids are joined with commas, so ids {5, 9} give "IN (5,9)". DISTINCT
                // removes duplicate rows produced by the joins.
                sql.SQL = @"SELECT DISTINCT P.IDPROPOSTACREDITO,
                                    P.CODIGO,
                                    P.SITUACAO,
                                    P.IDPARCEIRO,
                                    P.IDCATEGORIACREDITO,
                                    P.DATAINICIOVIGENCIA,
                                    P.DATAFIMVIGENCIA,
                                    P.DATAVALIDADE,
                                    P.VALORSOLICITADO,
                                    P.VALORAPROVADO,
                                    P.VALORFINANCIADOBANCO,
                                    P.IDBANCOCOOPERATIVA,
                                    P.PERCENTUALFINANCIAMENTO,
                                    P.IDMODALIDADEFINANCIAMENTO,
                                    P.IDUSUARIO,
                                    P.DATACADASTRO,
                                    A.NOME AS NOMEPARCEIRO,
                                    B.NOME AS NOMEUSUARIO,
                                    C.DESCRICAO AS MODALIDADEFINANCIAMENTO,
                                    D.DESCRICAO AS BANCO,
                                    E.ORIGEMCATEGORIA AS ORIGEMCATEGORIA,
                                    E.DESCRICAO AS CATEGORIACREDITO,
		                            E.TIPOINTEGRACAO AS TIPOINTEGRACAO,
                                    H.PREVISAODEFINALIZACAODASITUACAO,
		                            M.DESCRICAO SITUACAOFINANCIAMENTO
                               FROM PROPOSTACREDITO P 
                                   LEFT JOIN PARCEIRO A ON P.IDPARCEIRO = A.IDPARCEIRO
                                   LEFT JOIN USUARIO B ON P.IDUSUARIO = B.IDUSUARIO
                                   LEFT JOIN MODALIDADEFINANCIAMENTO C ON P.IDMODALIDADEFINANCIAMENTO = C.IDMODALIDADEFINANCIAMENTO
                                   LEFT JOIN BANCOCOOPERATIVA D ON P.IDBANCOCOOPERATIVA = D.IDBANCOCOOPERATIVA
                                   LEFT JOIN CATEGORIACREDITO E ON P.IDCATEGORIACREDITO = E.IDCATEGORIACREDITO
                                   LEFT JOIN PROPOSTADECREDITOSITUACAOHISTORICO H ON H.IDPROPOSTACREDITOSITUACAOHISTORICO = (SELECT IDPROPOSTACREDITOSITUACAOHISTORICO FROM PROPOSTADECREDITOSITUACAOHISTORICO WHERE IDPROPOSTACREDITO = P.IDPROPOSTACREDITO ORDER BY DATAHORAALTERACAO DESC LIMIT 1)
                                   LEFT JOIN MODALIDADEFINANCIAMENTOSITUACAO M ON M.IDMODALIDADEFINANCIAMENTOSITUACAO = H.IDMODALIDADEFINANCIAMENTOSITUACAO
                                    WHERE 1 = 1 " + TPIntegracao + " " + filtro + @"
                                    AND (B.ATIVO = 0 OR B.ATIVO = 1)
                                    AND B.IDUSUARIO IN (" + string.Join(",", idsUsuarios) + @")                                    
                              ORDER BY P.IDPROPOSTACREDITO";
                // The parameter is bound only when the condition text was added. It must be set
                // after sql.SQL is assigned so the query text contains @TIPOINTEGRACAO at the time
                // of binding.
                if (tipoIntegracao != null && tipoIntegracao != "")
                {
                    sql.ParamByName["TIPOINTEGRACAO"] = tipoIntegracao;
                }
                sql.Open<PropostaCredito>();
                return sql.Open<PropostaCredito>();
            }
        }

        /// <summary>
        /// Returns the id, code and situation of a partner's proposals whose SITUACAO is 1, 2 or 3.
        /// Every other situation is excluded. The call is async and the query is disposed only
        /// after OpenAsync completes, because the await sits inside the using block.
        /// </summary>
        public async Task<List<PropostaCredito>> BuscaPropostaCreditoValidosPorParceiroAsync(long idParceiro)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT P.IDPROPOSTACREDITO,
                                    P.CODIGO,
                                    P.SITUACAO                                    
                               FROM PROPOSTACREDITO P 
                               WHERE P.IDPARCEIRO = @IDPARCEIRO
                               AND P.SITUACAO IN (1, 2, 3)";

                // The partner id is bound as a parameter rather than concatenated into the text. A
                // partner with no proposals in those situations yields an empty list.
                oSQL.ParamByName["IDPARCEIRO"] = idParceiro;
                return await oSQL.OpenAsync<PropostaCredito>();
            }
        }
        

        /// <summary>
        /// Returns every proposal in the table, joined with the same lookup tables as the hierarchy
        /// list but without the history columns, ordered by id. The SQL has no WHERE clause, so the
        /// result is not narrowed by the arguments.
        /// </summary>
        public List<PropostaCredito> BuscaPropostacredito(string status, int TPIntegracao)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(this.TransactionDB))
            {                
                sql.SQL = @"SELECT P.IDPROPOSTACREDITO,
                                    P.CODIGO,
                                    P.SITUACAO,
                                    P.IDPARCEIRO,
                                    P.IDCATEGORIACREDITO,
                                    P.DATAINICIOVIGENCIA,
                                    P.DATAFIMVIGENCIA,
                                    P.DATAVALIDADE,
                                    P.VALORSOLICITADO,
                                    P.VALORAPROVADO,
                                    P.VALORFINANCIADOBANCO,
                                    P.IDBANCOCOOPERATIVA,
                                    P.PERCENTUALFINANCIAMENTO,
                                    P.IDMODALIDADEFINANCIAMENTO,
                                    P.IDUSUARIO,
                                    P.DATACADASTRO,
                                    A.NOME AS NOMEPARCEIRO,
                                    B.NOME AS NOMEUSUARIO,
                                    C.DESCRICAO AS MODALIDADEFINANCIAMENTO,
                                    D.DESCRICAO AS BANCO,
                                    E.ORIGEMCATEGORIA AS ORIGEMCATEGORIA,
                                    E.DESCRICAO AS CATEGORIACREDITO,
		                            E.TIPOINTEGRACAO AS TIPOINTEGRACAO
                               FROM PROPOSTACREDITO P 
                                   LEFT JOIN PARCEIRO A ON P.IDPARCEIRO = A.IDPARCEIRO
                                   LEFT JOIN USUARIO B ON P.IDUSUARIO = B.IDUSUARIO
                                   LEFT JOIN MODALIDADEFINANCIAMENTO C ON P.IDMODALIDADEFINANCIAMENTO = C.IDMODALIDADEFINANCIAMENTO
                                   LEFT JOIN BANCOCOOPERATIVA D ON P.IDBANCOCOOPERATIVA = D.IDBANCOCOOPERATIVA
                                   LEFT JOIN CATEGORIACREDITO E ON P.IDCATEGORIACREDITO = E.IDCATEGORIACREDITO
                              ORDER BY P.IDPROPOSTACREDITO";
                sql.Open<PropostaCredito>();
                return sql.Open<PropostaCredito>();
            }
        }
        
        /// <summary>
        /// Reads one proposal with its joined display names for a grid row. The filter is on the
        /// primary key, so at most one row can match, and OpenFirstOrDefault maps just that one.
        /// </summary>
        public PropostaCredito GetGrid(Int64 IDPropostaCredito)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                sql.SQL = @"SELECT P.IDPROPOSTACREDITO,
                                    P.CODIGO,
                                    P.SITUACAO,
                                    P.IDPARCEIRO,
                                    P.IDCATEGORIACREDITO,
                                    P.DATAINICIOVIGENCIA,
                                    P.DATAFIMVIGENCIA,
                                    P.DATAVALIDADE,
                                    P.VALORSOLICITADO,
                                    P.VALORAPROVADO,
                                    P.VALORFINANCIADOBANCO,
                                    P.IDBANCOCOOPERATIVA,
                                    P.PERCENTUALFINANCIAMENTO,
                                    P.IDMODALIDADEFINANCIAMENTO,
                                    P.IDUSUARIO,
                                    P.DATACADASTRO,
                                    A.NOME AS NOMEPARCEIRO,
                                    B.NOME AS NOMEUSUARIO,
                                    C.DESCRICAO AS MODALIDADEFINANCIAMENTO,
                                    D.DESCRICAO AS BANCO,
                                    E.ORIGEMCATEGORIA AS ORIGEMCATEGORIA,
                                    E.DESCRICAO AS CATEGORIACREDITO,
		                            E.TIPOINTEGRACAO AS TIPOINTEGRACAO
                               FROM PROPOSTACREDITO P 
                                   LEFT JOIN PARCEIRO A ON P.IDPARCEIRO = A.IDPARCEIRO
                                   LEFT JOIN USUARIO B ON P.IDUSUARIO = B.IDUSUARIO
                                   LEFT JOIN MODALIDADEFINANCIAMENTO C ON P.IDMODALIDADEFINANCIAMENTO = C.IDMODALIDADEFINANCIAMENTO
                                   LEFT JOIN BANCOCOOPERATIVA D ON P.IDBANCOCOOPERATIVA = D.IDBANCOCOOPERATIVA
                                   LEFT JOIN CATEGORIACREDITO E ON P.IDCATEGORIACREDITO = E.IDCATEGORIACREDITO
                              WHERE P.IDPROPOSTACREDITO = @IDPROPOSTACREDITO";
                sql.ParamByName["IDPROPOSTACREDITO"] = IDPropostaCredito;
                return sql.OpenFirstOrDefault<PropostaCredito>();
            }
        }

        /// <summary>
        /// Inserts a new proposal using the id and field values already set on the entity. Nothing
        /// here generates the key, so the caller must supply a unique IDPropostaCredito.
        /// </summary>
        public void Inserir(PropostaCredito Propostacredito)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                sql.SQL = @"INSERT INTO PROPOSTACREDITO (IDPROPOSTACREDITO, CODIGO, IDPARCEIRO, IDCATEGORIACREDITO, DATAINICIOVIGENCIA, DATAFIMVIGENCIA, DATAVALIDADE, VALORSOLICITADO, VALORAPROVADO, VALORFINANCIADOBANCO, IDBANCOCOOPERATIVA, PERCENTUALFINANCIAMENTO, IDMODALIDADEFINANCIAMENTO, IDUSUARIO, DATACADASTRO, SITUACAO)
                                                    VALUES (@IDPROPOSTACREDITO,@CODIGO,@IDPARCEIRO,@IDCATEGORIACREDITO,@DATAINICIOVIGENCIA,@DATAFIMVIGENCIA,@DATAVALIDADE,@VALORSOLICITADO,@VALORAPROVADO,@VALORFINANCIADOBANCO,@IDBANCOCOOPERATIVA,@PERCENTUALFINANCIAMENTO,@IDMODALIDADEFINANCIAMENTO,@IDUSUARIO,@DATACADASTRO,@SITUACAO)";

                sql.ParamByName["IDPROPOSTACREDITO"] = Propostacredito.IDPropostaCredito;
                sql.ParamByName["CODIGO"] = Propostacredito.Codigo;
                sql.ParamByName["IDPARCEIRO"] = Propostacredito.idparceiro;
                sql.ParamByName["IDCATEGORIACREDITO"] = Propostacredito.idcategoriacredito;
                sql.ParamByName["DATAINICIOVIGENCIA"] = Propostacredito.DataInicioVigencia;
                sql.ParamByName["DATAFIMVIGENCIA"] = Propostacredito.DataFimVigencia;
                sql.ParamByName["DATAVALIDADE"] = Propostacredito.Datavalidade;
                sql.ParamByName["VALORSOLICITADO"] = Propostacredito.Valorsolicitado;
                sql.ParamByName["VALORAPROVADO"] = Propostacredito.Valoraprovado;
                sql.ParamByName["VALORFINANCIADOBANCO"] = Propostacredito.Valorfinanciadobanco;
                sql.ParamByName["IDBANCOCOOPERATIVA"] = Propostacredito.idbancocooperativa;
                sql.ParamByName["PERCENTUALFINANCIAMENTO"] = Propostacredito.Percentualfinanciamento;
                sql.ParamByName["IDMODALIDADEFINANCIAMENTO"] = Propostacredito.idmodalidadefinanciamento;
                sql.ParamByName["IDUSUARIO"] = Propostacredito.idusuario;
                sql.ParamByName["DATACADASTRO"] = Propostacredito.Datacadastro;
                // The situation is always written as 1 on insert, whatever
                // Propostacredito.Situacao holds. A new proposal therefore always starts in
                // situation 1.
                sql.ParamByName["SITUACAO"] = 1;

                // Runs the INSERT on the shared transaction. A duplicate key or a constraint error
                // surfaces from ExecSQL to the caller.
                sql.ExecSQL();
            }
        }

        /// <summary>
        /// Inserts one link row that ties a proposal to an opportunity, an input plan and a sales
        /// order. The link's own id must be supplied by the caller, as in Inserir.
        /// </summary>
        public void InserirVinculo(PropostaCreditoVinculo propostaCreditoVinculo)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                sql.SQL = @"INSERT INTO PROPOSTACREDITOVINCULO ( IDPROPOSTACREDITOVINCULO, IDPROPOSTACREDITO, IDOPORTUNIDADE, IDPLANODEINSUMO, IDPVPEDIDO)
                                                    VALUES (@IDPROPOSTACREDITOVINCULO, @IDPROPOSTACREDITO, @IDOPORTUNIDADE, @IDPLANODEINSUMO, @IDPVPEDIDO)";

                sql.ParamByName["IDPROPOSTACREDITOVINCULO"] = propostaCreditoVinculo.IDPropostaCreditoVinculo;
                sql.ParamByName["IDPROPOSTACREDITO"] = propostaCreditoVinculo.IDPropostaCredito;
                sql.ParamByName["IDOPORTUNIDADE"] = propostaCreditoVinculo.IDOportunidade;
                sql.ParamByName["IDPLANODEINSUMO"] = propostaCreditoVinculo.IDPlanoDeInsumo;
                sql.ParamByName["IDPVPEDIDO"] = propostaCreditoVinculo.IDPvPedido;

                sql.ExecSQL();
            }
        }

        /// <summary>
        /// Overwrites the editable columns of an existing proposal, matched by IDPROPOSTACREDITO.
        /// SITUACAO, DATACADASTRO and OBSERVACAO are not in the SET list, so they keep their stored
        /// values. A missing id updates zero rows without an error from this code.
        /// </summary>
        public void Atualizar(PropostaCredito Propostacredito)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                sql.SQL = @"UPDATE PROPOSTACREDITO SET
                                        CODIGO = @CODIGO,
                                        IDPARCEIRO = @IDPARCEIRO,
                                        IDCATEGORIACREDITO = @IDCATEGORIACREDITO,
                                        DATAINICIOVIGENCIA = @DATAINICIOVIGENCIA,
                                        DATAFIMVIGENCIA = @DATAFIMVIGENCIA,
                                        DATAVALIDADE = @DATAVALIDADE,
                                        VALORSOLICITADO = @VALORSOLICITADO,
                                        VALORAPROVADO = @VALORAPROVADO,
                                        VALORFINANCIADOBANCO = @VALORFINANCIADOBANCO,
                                        IDBANCOCOOPERATIVA = @IDBANCOCOOPERATIVA,
                                        PERCENTUALFINANCIAMENTO = @PERCENTUALFINANCIAMENTO,
                                        IDMODALIDADEFINANCIAMENTO = @IDMODALIDADEFINANCIAMENTO,
                                        IDUSUARIO = @IDUSUARIO
                                  WHERE IDPROPOSTACREDITO = @IDPROPOSTACREDITO";

                sql.ParamByName["IDPROPOSTACREDITO"] = Propostacredito.IDPropostaCredito;
                sql.ParamByName["CODIGO"] = Propostacredito.Codigo;
                sql.ParamByName["IDPARCEIRO"] = Propostacredito.idparceiro;
                sql.ParamByName["IDCATEGORIACREDITO"] = Propostacredito.idcategoriacredito;
                sql.ParamByName["DATAINICIOVIGENCIA"] = Propostacredito.DataInicioVigencia;
                sql.ParamByName["DATAFIMVIGENCIA"] = Propostacredito.DataFimVigencia;
                sql.ParamByName["DATAVALIDADE"] = Propostacredito.Datavalidade;
                sql.ParamByName["VALORSOLICITADO"] = Propostacredito.Valorsolicitado;
                sql.ParamByName["VALORAPROVADO"] = Propostacredito.Valoraprovado;
                sql.ParamByName["VALORFINANCIADOBANCO"] = Propostacredito.Valorfinanciadobanco;
                sql.ParamByName["IDBANCOCOOPERATIVA"] = Propostacredito.idbancocooperativa;
                sql.ParamByName["PERCENTUALFINANCIAMENTO"] = Propostacredito.Percentualfinanciamento;
                sql.ParamByName["IDMODALIDADEFINANCIAMENTO"] = Propostacredito.idmodalidadefinanciamento;
                sql.ParamByName["IDUSUARIO"] = Propostacredito.idusuario;

                sql.ExecSQL();
            }
        }

        /// <summary>
        /// Changes to the situation go through the base class's SaveChanges with the whole entity,
        /// not through Atualizar, whose UPDATE never touches SITUACAO.
        /// </summary>
        public void AlterarSituacao(PropostaCredito Propostacredito)
        {
            this.SaveChanges(Propostacredito);
        }

        /// <summary>
        /// Deletes every link row of the given proposal. Zero matching rows is not an error, so it
        /// is fine to call before re-inserting a fresh set with InserirVinculo.
        /// </summary>
        public void ExcluirVinculo(long IDPropostaCredito)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                sql.SQL = @"DELETE FROM PROPOSTACREDITOVINCULO WHERE IDPROPOSTACREDITO = @IDPROPOSTACREDITO";

                sql.ParamByName["IDPROPOSTACREDITO"] = IDPropostaCredito;

                sql.ExecSQL();
            }
        }

        /// <summary>
        /// Returns all link rows for every proposal, ordered by link id. It has no filter, so the
        /// result grows with the whole table.
        /// </summary>
        public List<PropostaCreditoVinculo> GetVinculosPropostaCredito()
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                sql.SQL = @"SELECT P.IDPROPOSTACREDITOVINCULO,
                                    P.IDPROPOSTACREDITO,
                                    P.IDOPORTUNIDADE,
                                    P.IDPLANODEINSUMO,
                                    P.IDPVPEDIDO
                               FROM PROPOSTACREDITOVINCULO P 
                              ORDER BY P.IDPROPOSTACREDITOVINCULO ";
                sql.Open<PropostaCreditoVinculo>();
                return sql.Open<PropostaCreditoVinculo>();
            }
        }
        

        /// <summary>
        /// Lists proposals whose owner appears in the result of SP_PARCEIROPORUSUARIOHIERARQUIA for
        /// the logged-in user. Partner, dates and status are optional string filters, and a null or
        /// empty filter is skipped.
        /// </summary>
        public List<PropostaCredito> GetPropostacreditosAguardandoAprovacao(string IDParceiro = null, string DataIncio = null, string DataFim = null, string Status = null)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The raw filter values are copied before the parameters are overwritten with SQL
                // fragments. The binding block at 358–372 needs these copies, since the parameters
                // no longer hold the original values by then.
                long idParceiroFiltro = 0;
                string dataInicioFiltro = DataIncio;
                string dataFimFiltro = DataFim;
                string statusFiltro = Status;
                if (IDParceiro != null && IDParceiro != "")
                {
                    // If the text is not a valid long, TryParse leaves idParceiroFiltro at 0. The
                    // partner condition is still added, so the filter matches IDPARCEIRO = 0
                    // instead of being dropped.
                    long.TryParse(IDParceiro, out idParceiroFiltro);
                    IDParceiro = " AND P.IDPARCEIRO = @IDPARCEIRO";
                }
                if (DataIncio != null && DataIncio != "")
                {
                    // The start and end filters each test that their date falls inside the
                    // proposal's validity range. Given both, a proposal matches only if its range
                    // contains both dates. The strings are cast to TIMESTAMP by the database, so
                    // their format must be one it parses.
                    DataIncio = " AND CAST(@DATAINICIO AS TIMESTAMP) BETWEEN P.DATAINICIOVIGENCIA AND P.DATAFIMVIGENCIA";
                }
                if (DataFim != null && DataFim != "")
                {
                    DataFim = " AND CAST(@DATAFIM AS TIMESTAMP) BETWEEN P.DATAINICIOVIGENCIA AND P.DATAFIMVIGENCIA";
                }
                if (Status != null && Status != "" )
                {
                    Status = " AND P.SITUACAO = @STATUS";
                }
                // Placeholder {0} receives the current user id and {1}–{4} receive the condition
                // fragments, or nothing when the fragment is null or empty. The INNER JOIN on the
                // function result removes proposals whose IDUSUARIO it does not return.
                sql.SQL = string.Format(@"SELECT DISTINCT P.IDPROPOSTACREDITO,
                                     P.CODIGO,
                                     P.SITUACAO,
                                     P.IDPARCEIRO,
                                     P.IDCATEGORIACREDITO,
                                     P.DATAINICIOVIGENCIA,
                                     P.DATAFIMVIGENCIA,
                                     P.DATAVALIDADE,
                                     P.VALORSOLICITADO,
                                     P.VALORAPROVADO,
                                     P.VALORFINANCIADOBANCO,
                                     P.IDBANCOCOOPERATIVA,
                                     P.PERCENTUALFINANCIAMENTO,
                                     P.IDMODALIDADEFINANCIAMENTO,
                                     P.IDUSUARIO,
                                     P.DATACADASTRO,
                                     A.NOME AS NOMEPARCEIRO,
                                     B.NOME AS NOMEUSUARIO,
                                     C.DESCRICAO AS MODALIDADEFINANCIAMENTO,
                                     D.DESCRICAO AS BANCO,
                                     E.ORIGEMCATEGORIA AS ORIGEMCATEGORIA,
                                     E.DESCRICAO AS CATEGORIACREDITO,
                                     E.TIPOINTEGRACAO AS TIPOINTEGRACAO
                                FROM PROPOSTACREDITO P 
                                LEFT JOIN PARCEIRO A ON P.IDPARCEIRO = A.IDPARCEIRO
                                LEFT JOIN USUARIO B ON P.IDUSUARIO = B.IDUSUARIO
                                INNER JOIN SP_PARCEIROPORUSUARIOHIERARQUIA({0}) SP ON SP.IDUSUARIO = P.IDUSUARIO
                                LEFT JOIN MODALIDADEFINANCIAMENTO C ON P.IDMODALIDADEFINANCIAMENTO = C.IDMODALIDADEFINANCIAMENTO
                                LEFT JOIN BANCOCOOPERATIVA D ON P.IDBANCOCOOPERATIVA = D.IDBANCOCOOPERATIVA
                                LEFT JOIN CATEGORIACREDITO E ON P.IDCATEGORIACREDITO = E.IDCATEGORIACREDITO
                                WHERE 1 = 1
                                {1} {2} {3} {4}
                                ORDER BY P.IDPROPOSTACREDITO", Contexto.Instance.IDUsuario, IDParceiro, DataIncio, DataFim, Status);
                // IDParceiro now holds the condition text, which is non-empty exactly when the
                // original value was. This test is therefore equivalent to testing the original
                // value.
                if (IDParceiro != null && IDParceiro != "")
                {
                    sql.ParamByName["IDPARCEIRO"] = idParceiroFiltro;
                }
                if (dataInicioFiltro != null && dataInicioFiltro != "")
                {
                    sql.ParamByName["DATAINICIO"] = dataInicioFiltro;
                }
                if (dataFimFiltro != null && dataFimFiltro != "")
                {
                    sql.ParamByName["DATAFIM"] = dataFimFiltro;
                }
                if (statusFiltro != null && statusFiltro != "")
                {
                    // The status is bound as the original string, so the database compares
                    // P.SITUACAO to that text value.
                    sql.ParamByName["STATUS"] = statusFiltro;
                }
                sql.Open<PropostaCredito>();
                return sql.Open<PropostaCredito>();
            }
        }

        /// <summary>
        /// Saves a proposal through the base class. Only when GetGenericExists reports the record
        /// as new are the registration timestamp and owner stamped from the context. Existing
        /// records keep their stored creation date and user.
        /// </summary>
        public void Salvar(PropostaCredito PropostaCredito)
        {
            if (!GetGenericExists(PropostaCredito))
            {
                // Instance is the Contexto singleton brought in by the static using. The stamps
                // must be set before SaveChanges so they are included in the write.
                PropostaCredito.Datacadastro = Instance.DataHoraAtual;
                PropostaCredito.idusuario = Instance.IDUsuario;
            }
            this.SaveChanges(PropostaCredito);
        }

        /// <summary>
        /// Loads one proposal by id through PreparaSQLGet. With a null id no filter is added, so
        /// the query covers the whole table and only the first mapped row comes back.
        /// </summary>
        public PropostaCredito Get(long? IDPropostaCredito = null)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(sql, IDPropostaCredito: IDPropostaCredito);

                return sql.OpenFirstOrDefault<PropostaCredito>();
            }
        }

        /// <summary>
        /// Same as Get but filters on CODIGO. A null code again leaves the query unfiltered.
        /// </summary>
        public PropostaCredito GetPorCodigo(long? Codigo = null)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(sql, Codigo: Codigo);

                return sql.OpenFirstOrDefault<PropostaCredito>();
            }
        }

        /// <summary>
        /// Builds the shared single-proposal SELECT, which unlike the list queries also returns
        /// OBSERVACAO. Each non-null argument adds an AND condition and binds its parameter right
        /// after the text that names it, so passing both id and code requires both to match.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDPropostaCredito = null, long? Codigo = null)
        {
            oSQL.SQL = @"SELECT P.IDPROPOSTACREDITO,
                                    P.CODIGO,
                                    P.SITUACAO,
                                    P.IDPARCEIRO,
                                    P.IDCATEGORIACREDITO,
                                    P.DATAINICIOVIGENCIA,
                                    P.DATAFIMVIGENCIA,
                                    P.DATAVALIDADE,
                                    P.VALORSOLICITADO,
                                    P.VALORAPROVADO,
                                    P.VALORFINANCIADOBANCO,
                                    P.IDBANCOCOOPERATIVA,
                                    P.PERCENTUALFINANCIAMENTO,
                                    P.IDMODALIDADEFINANCIAMENTO,
                                    P.IDUSUARIO,
                                    P.DATACADASTRO,
                                    P.OBSERVACAO,
                                    A.NOME AS NOMEPARCEIRO,
                                    B.NOME AS NOMEUSUARIO,
                                    C.DESCRICAO AS MODALIDADEFINANCIAMENTO,
                                    D.DESCRICAO AS BANCO,
                                    E.ORIGEMCATEGORIA AS ORIGEMCATEGORIA,
                                    E.DESCRICAO AS CATEGORIACREDITO,
		                            E.TIPOINTEGRACAO AS TIPOINTEGRACAO
                               FROM PROPOSTACREDITO P 
                                   LEFT JOIN PARCEIRO A ON P.IDPARCEIRO = A.IDPARCEIRO
                                   LEFT JOIN USUARIO B ON P.IDUSUARIO = B.IDUSUARIO
                                   LEFT JOIN MODALIDADEFINANCIAMENTO C ON P.IDMODALIDADEFINANCIAMENTO = C.IDMODALIDADEFINANCIAMENTO
                                   LEFT JOIN BANCOCOOPERATIVA D ON P.IDBANCOCOOPERATIVA = D.IDBANCOCOOPERATIVA
                                   LEFT JOIN CATEGORIACREDITO E ON P.IDCATEGORIACREDITO = E.IDCATEGORIACREDITO
                               WHERE 1 = 1 ";
            if (IDPropostaCredito != null)
            {
                // The text is appended before the parameter is set, keeping the SQL and its named
                // parameters consistent at every step.
                oSQL.SQL += " AND IDPROPOSTACREDITO = @IDPROPOSTACREDITO ";
                oSQL.ParamByName["IDPROPOSTACREDITO"] = IDPropostaCredito;
            }
            if (Codigo != null)
            {
                oSQL.SQL += " AND CODIGO = @CODIGO ";
                oSQL.ParamByName["CODIGO"] = Codigo;
            }
        }

        /// <summary>
        /// Deletion goes through the base class's Remove by key. Link rows in
        /// PROPOSTACREDITOVINCULO are not touched here; ExcluirVinculo removes them separately.
        /// </summary>
        public void Excluir(Int64 IDPropostaCredito)
        {
            Remove(IDPropostaCredito);
        }
    }
}
