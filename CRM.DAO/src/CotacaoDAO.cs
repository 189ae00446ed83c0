/*
 * Reads and writes quotation rows in COTACAO, plus their status list, status history and PTAX
 * values, using parameterized SQL. Each method opens its own query object from
 * Contexto.Util.SQLQueryNewInstance, passes it the DAO's TransactionDB and disposes it when the
 * method returns. Several list queries share one core join: COTACAO to ATENDIMENTO and PARCEIRO,
 * plus a per-quotation aggregate over COTACAOITEM. They differ in their filters and in whether
 * they limit results to the user in Contexto.Instance.IDUsuario. Salvar calls Get first to decide
 * between Inserir and Atualizar, so IDCotacao must be set before saving. Every write reports
 * success only when exactly one row was affected.
 */
using System;
using System.Collections.Generic;

// CRM
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
	/// <summary>
	/// DAO da tabela de Cotacao
	/// </summary>
	public class CotacaoDAO: AbstractDAO<CRM.Entidades.entidades.Cotacao>
	{

		#region Construtores

		/// <summary>
		/// Construtor do DAO
		/// </summary>
		/// <param name="TransactionDB">Transacoes</param> 
		public CotacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null): base(TransactionDB, Controller)
		{
		}

		#endregion

		#region Metodos Publicos

        /// <summary>
        /// Lista com os status da cotaÃ§Ã£o
        /// </summary>
        /// <returns></returns>
        public List<CotacaoStatus> GetListCotacaoStatus()
        {
            // The query object lives only inside this using block and is disposed once the list is
            // read. The DAO's TransactionDB is handed to it so the read runs with the same
            // transaction object as the other calls of this DAO.
            using (var SQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // IDSTATUSCOTACAO is aliased to IDSTATUS, so the key is returned under that column
                // name for the CotacaoStatus mapping.
                SQL.SQL = @"SELECT IDSTATUSCOTACAO AS IDSTATUS, CODIGO, SIGLA, DESCRICAO FROM STATUSCOTACAO";

                var retorno = SQL.Open<CotacaoStatus>();

                // An empty table gives null instead of an empty list, so callers must null-check
                // before iterating. The other list methods in this DAO return the result of Open
                // unchanged.
                return (retorno.Count == 0) ? null : retorno;
            }
        }

        /// <summary>
        /// Metodo que busca as cotaÃ§Ãµes pelos parametros informados
        /// </summary>
        /// <param name="IDParceiro">ID do pacerio destino da Cotacao</param>
        /// <param name="Data">data de cadastro da cotacao</param>
        /// <returns>Lista de cotacoes</returns>
        public List<Cotacao> GetCotacoes(long? IDParceiro, DateTime? Data)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only the presence of each optional filter is decided in C#; the filter values
                // themselves travel as parameters. STATUS and STATUSANTERIOR both read
                // IDSTATUSCOTACAO, so every loaded quotation starts with the two equal. The INNER
                // JOIN with TOT drops quotations that have no COTACAOITEM rows. Here TOTALCOTACAO
                // sums the stored VALORTOTAL; the GetCotacao methods compute the total from unit
                // values instead. GROUP BY 1 groups by the first selected column, IDCOTACAO. The
                // date filter compares calendar days only, so a Data of any time on a day includes
                // that whole day.
                SQL.SQL = $@"SELECT COT.IDCOTACAO AS IDCOTACAO,
                                             COT.IDSTATUSCOTACAO AS STATUS,
                                             COT.IDSTATUSCOTACAO AS STATUSANTERIOR,
                                             ATD.IDATENDIMENTO AS IDATENDIMENTO,
                                             COT.IDLOCALFATURAMENTO AS IDLOCALFATURAMENTO,
                                             COT.IDTIPONEGOCIACAO AS IDTIPONEGOCIACAO,
                                             COT.IDFILIALDISTRIBUICAO AS IDFILIALDISTRIBUICAO,
                                             COT.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                             COT.IDSAFRA AS IDSAFRA,
                                             COT.IDEMBALAGEM AS IDEMBALAGEM,
                                             COT.DATAENTREGA AS DATAENTREGA,
                                             COT.TIPOFRETE AS TIPOFRETE,
                                             COT.DATAVALIDADECOTACAO AS DATAVALIDADECOTACAO,
                                             COT.DATAVALIDADEPEDIDO AS DATAVALIDADEPEDIDO,
                                             COT.IDPVMOEDA AS IDPVMOEDA,
                                             PVMOEDA.DESCRICAO AS MOEDA,
                                             COT.AGRICOLA AS AGRICOLA,
                                             COT.OBSERVACAO AS OBSERVACAO,
                                             COT.DATACADASTRO AS DATACADASTRO,
                                             
                                             ATD.IDTIPODEATENDIMENTO AS IDTIPODEATENDIMENTO,
                                             ATD.IDPARCEIRO AS IDPARCEIRO,
                                             PAR.NOME AS PARCEIRO,
                                             TOT.QTDEITENS AS QTDEITENS,
                                             TOT.TOTALCOTACAO AS TOTALCOTACAO,
                                             COALESCE(COT.FINALIZADO, 0) AS FINALIZADO
                                             
                                        FROM COTACAO COT
                                       INNER JOIN ATENDIMENTO ATD ON ATD.IDATENDIMENTO = COT.IDATENDIMENTO
                                       INNER JOIN (
                                                    SELECT IDCOTACAO,
                                                        COUNT(1) AS QTDEITENS,
                                                        SUM(VALORTOTAL) AS TOTALCOTACAO
                                                    FROM COTACAOITEM
                                                    GROUP BY 1
                                                  ) TOT ON TOT.IDCOTACAO = COT.IDCOTACAO
                                       INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = ATD.IDPARCEIRO
                                       LEFT JOIN PVMOEDA ON PVMOEDA.IDPVMOEDA = COT.IDPVMOEDA
                                      
                                        WHERE ATD.IDUSUARIO = @IDUSUARIO
                                            {(IDParceiro != null ? " AND ATD.IDPARCEIRO = @IDPARCEIRO " : "")}
                                            {(Data != null ? " AND DATE(COT.DATACADASTRO) >=  DATE(@DATACADASTRO) " : "")}
                                        ORDER BY COT.DATACADASTRO DESC";

                // Results are limited to quotations whose attendance belongs to the logged-in user
                // in the context.
                SQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                if (Data != null)
                {
                    // This parameter is bound only when its AND clause was added to the SQL text
                    // above.
                    SQL.ParamByName["DATACADASTRO"] = Data.Value;
                }
                // IDParceiro is bound even when it is null. The @IDPARCEIRO placeholder appears in
                // the SQL only when IDParceiro has a value.
                SQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                // The newest registration comes first because of the ORDER BY on DATACADASTRO
                // DESC.
                return SQL.Open<Cotacao>();
            }
        }

		/// <summary>
		/// Metodo que busca as cotaÃ§Ãµes pelos parametros informados
		/// </summary>
		/// <param name="Data">data de cadastro da cotacao</param>
		/// <param name="IDParceiro">ID do parceiro de destino da Cotacao</param>
		/// <param name="IDStatus"></param>
		/// <returns>Lista de cotacoes</returns>
		public List<Cotacao> ListarCotacoes(DateTime? Data, long? IDParceiro, long? IDStatus)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // WHERE 1 = 1 lets each optional filter be appended with a leading AND, whichever
                // of them are present. Unlike GetCotacoes, this query has no user restriction, so
                // it lists quotations from all users. It also filters by status and does not
                // select IDPVMOEDA. The date filter compares the full DATACADASTRO timestamp with
                // the start of the given day. Quotations without items are excluded by the INNER
                // JOIN with TOT.
                SQL.SQL = $@"SELECT COT.IDCOTACAO AS IDCOTACAO,
                                             COT.IDSTATUSCOTACAO AS STATUS,
                                             COT.IDSTATUSCOTACAO AS STATUSANTERIOR,
                                             ATD.IDATENDIMENTO AS IDATENDIMENTO,
                                             COT.IDLOCALFATURAMENTO AS IDLOCALFATURAMENTO,
                                             COT.IDTIPONEGOCIACAO AS IDTIPONEGOCIACAO,
                                             COT.IDFILIALDISTRIBUICAO AS IDFILIALDISTRIBUICAO,
                                             COT.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                             COT.IDSAFRA AS IDSAFRA,
                                             COT.IDEMBALAGEM AS IDEMBALAGEM,
                                             COT.DATAENTREGA AS DATAENTREGA,
                                             COT.TIPOFRETE AS TIPOFRETE,
                                             COT.DATAVALIDADECOTACAO AS DATAVALIDADECOTACAO,
                                             COT.DATAVALIDADEPEDIDO AS DATAVALIDADEPEDIDO,
                                             PVMOEDA.DESCRICAO AS MOEDA,
                                             COT.AGRICOLA AS AGRICOLA,
                                             COT.OBSERVACAO AS OBSERVACAO,
                                             COT.DATACADASTRO AS DATACADASTRO,
                                             ATD.IDTIPODEATENDIMENTO AS IDTIPODEATENDIMENTO,
                                             ATD.IDPARCEIRO AS IDPARCEIRO,
                                             PAR.NOME AS PARCEIRO,
                                             TOT.QTDEITENS AS QTDEITENS,
                                             TOT.TOTALCOTACAO AS TOTALCOTACAO,
                                             COALESCE(COT.FINALIZADO, 0) AS FINALIZADO
                                        FROM COTACAO COT
                                       INNER JOIN ATENDIMENTO ATD ON ATD.IDATENDIMENTO = COT.IDATENDIMENTO
                                       INNER JOIN (
                                                    SELECT IDCOTACAO,
                                                        COUNT(1) AS QTDEITENS,
                                                        SUM(VALORTOTAL) AS TOTALCOTACAO
                                                    FROM COTACAOITEM
                                                    GROUP BY 1
                                                  ) TOT ON TOT.IDCOTACAO = COT.IDCOTACAO
                                       INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = ATD.IDPARCEIRO
                                       LEFT JOIN PVMOEDA ON PVMOEDA.IDPVMOEDA = COT.IDPVMOEDA
                                        WHERE 1 = 1
                                            {(IDParceiro != null ? " AND ATD.IDPARCEIRO = @IDPARCEIRO " : "")}
                                            {(IDStatus != null ? " AND COT.IDSTATUSCOTACAO = @IDSTATUSCOTACAO " : "")}
                                            {(Data != null ? " AND COT.DATACADASTRO >=  DATE(@DATACADASTRO) " : "")}
                                        ORDER BY COT.DATACADASTRO DESC";

                if (Data != null)
                {
                    // The date is sent as formatted text rather than as a DateTime, and DATE() in
                    // the SQL reduces it to a day.
                    SQL.ParamByName["DATACADASTRO"] = Data.Value.ToString("yyyy-MM-dd hh:mm:ss");
                }

                // IDParceiro and IDStatus are bound unconditionally. When one is null, its clause
                // is absent from the SQL text and the bound value is not referenced.
                SQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                SQL.ParamByName["IDSTATUSCOTACAO"] = IDStatus;

                return SQL.Open<Cotacao>();
            }
        }

        /// <summary>
        /// Metodo que busca os dados de uma cotacao pelos descritos
        /// </summary>
        /// <param name="IDCotacao">ID da cotacao</param>
        /// <returns>Objeto de cotacao</returns>
        public Cotacao GetCotacao(long IDCotacao)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Loads one quotation together with the descriptions of its lookups. TOTALCOTACAO
                // is computed per item as quantity times the unit value, plus per-ton freight,
                // minus the per-ton packaging discount. Negotiated freight is used when it is
                // above zero; otherwise standard freight is used. Example: quantity 10, unit 100,
                // negotiated freight 0, standard freight 5, discount 2 gives 10 × (100 + 5 − 2) =
                // 1030. The LEFT JOIN keeps quotations without items, with null count and total.
                // Each INNER JOIN to a lookup table means a quotation missing that reference
                // returns nothing. A null STATUS is read as 1.
                SQL.SQL = @"SELECT COT.IDCOTACAO AS IDCOTACAO,
                                             COT.IDATENDIMENTO AS IDATENDIMENTO,
                                             COT.DATAENTREGA AS DATAENTREGA,
                                             COT.TIPOFRETE AS TIPOFRETE,
                                             COT.DATAVALIDADECOTACAO AS DATAVALIDADECOTACAO,
                                             COT.DATAVALIDADEPEDIDO AS DATAVALIDADEPEDIDO,
                                             COT.IDPVMOEDA AS IDPVMOEDA,
                                             PVMOEDA.DESCRICAO AS MOEDA,
                                             COT.AGRICOLA AS AGRICOLA,
                                             COT.OBSERVACAO AS OBSERVACAO,
                                             COT.DATACADASTRO AS DATACADASTRO,                                            
                                             PAR.NOME AS PARCEIRO,
                                             COALESCE(PAR.BLOQUEADO, 0) AS PARCEIROBLOQUEADO,
                                             TOT.QTDEITENS AS QTDEITENS,
                                             TOT.TOTALCOTACAO AS TOTALCOTACAO,
                                             US.NOME AS USUARIO,
                                             COT.IDEMBALAGEM AS IDEMBALAGEM,
                                             EM.DESCRICAO AS EMBALAGEM,                                    
                                             COT.IDFILIALDISTRIBUICAO AS IDFILIALDISTRIBUICAO,
                                             LD.IDLOCAL AS IDLOCALDISTRIBUICAO,
                                             LD.DESCRICAO AS FILIALDISTRIBUICAO,
                                             COT.IDLOCALFATURAMENTO AS IDLOCALFATURAMENTO,
                                             CAST('' AS VARCHAR(250)) AS LOCALFATURAMENTO,
                                             COT.IDTIPONEGOCIACAO AS IDTIPONEGOCIACAO,
                                             TN.DESCRICAO AS TIPONEGOCIACAO,
                                             COT.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                             CP.DESCRICAO AS CONDICAODEPAGAMENTO,
                                             COT.IDSAFRA AS IDSAFRA,
                                             SA.DESCRICAO AS SAFRA,
                                             COALESCE(COT.STATUS, 1) AS STATUS,
                                             SC.IDSTATUSCOTACAO,
                                             SC.DESCRICAO AS STATUSCOTACAO,
                                             AT.IDPARCEIRO,
                                             COT.FINALIZADO
                                        FROM COTACAO COT
                                       INNER JOIN ATENDIMENTO AT ON (AT.IDATENDIMENTO = COT.IDATENDIMENTO)
                                       LEFT JOIN (
                                                    SELECT IDCOTACAO,
                                                        COUNT(1) AS QTDEITENS,
                                                        SUM(QUANTIDADE * (VALORUNITARIO + CASE WHEN FRETENEGOCIADOPORTON > 0 THEN FRETENEGOCIADOPORTON ELSE FRETEUNITARIOPORTON END - DESCONTOEMBALAGEMPORTON)) AS TOTALCOTACAO
                                                    FROM COTACAOITEM
                                                    GROUP BY 1
                                                  ) TOT ON TOT.IDCOTACAO = COT.IDCOTACAO
                                       INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = AT.IDPARCEIRO
                                       INNER JOIN FILIAL FD ON FD.IDFILIAL = COT.IDFILIALDISTRIBUICAO
                                       INNER JOIN LOCAL LD ON LD.IDLOCAL = FD.IDLOCAL
                                       INNER JOIN USUARIO US ON US.IDUSUARIO = AT.IDUSUARIO
                                       INNER JOIN TIPONEGOCIACAO TN ON (TN.IDTIPONEGOCIACAO = COT.IDTIPONEGOCIACAO)
                                       INNER JOIN CONDICAODEPAGAMENTO CP ON (CP.IDCONDICAODEPAGAMENTO = COT.IDCONDICAODEPAGAMENTO)
                                       INNER JOIN SAFRA SA ON (SA.IDSAFRA = COT.IDSAFRA)
                                       INNER JOIN EMBALAGEM EM ON (EM.IDEMBALAGEM = COT.IDEMBALAGEM)
                                       INNER JOIN STATUSCOTACAO SC USING (IDSTATUSCOTACAO)
                                       LEFT JOIN PVMOEDA ON PVMOEDA.IDPVMOEDA = COT.IDPVMOEDA
                                       WHERE COT.IDCOTACAO = @IDCOTACAO";

                // The ID is the only filter, and no user restriction applies, so any user's
                // quotation can be loaded.
                SQL.ParamByName["IDCOTACAO"] = IDCotacao;

                // At most one row is taken. An unknown ID yields the default result instead of an
                // exception.
                return SQL.OpenFirstOrDefault<Cotacao>();
            }
        }

        /// <summary>
        /// Metodo que busca os dados de uma cotacao pelos descritos
        /// </summary>
        /// <param name="IDParceiro">ID do parceiro de destino da Cotacao</param>
        /// <param name="DataInicio">data de inicio do atendimento</param>
        /// <returns>Lista de cotacoes</returns>
        public List<Cotacao> GetCotacao(long? IDParceiro, DateTime? DataInicio)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // This overload lists the current user's quotations with the same computed item
                // total as the single-quotation query. STATUS is returned as text: null or 1
                // becomes 'AGUARDANDO CLIENTE', and 2 to 6 map to the labels written below, so 4
                // gives 'PARCIALMENTE ATENDIDO'. Any other value becomes 'INDEFINIDO'. The
                // optional date filter applies to the attendance start date, not to the
                // quotation's registration date. Attendances with no start date are kept whenever
                // that filter is active.
                SQL.SQL = @"SELECT COT.IDCOTACAO AS IDCOTACAO,
                                             COT.IDATENDIMENTO AS IDATENDIMENTO,
                                             COT.IDLOCALFATURAMENTO AS IDLOCALFATURAMENTO,
                                             COT.IDTIPONEGOCIACAO AS IDTIPONEGOCIACAO,
                                             COT.IDFILIALDISTRIBUICAO AS IDFILIALDISTRIBUICAO,
                                             COT.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                             COT.IDSAFRA AS IDSAFRA,
                                             COT.IDEMBALAGEM AS IDEMBALAGEM,
                                             COT.DATAENTREGA AS DATAENTREGA,
                                             COT.TIPOFRETE AS TIPOFRETE,
                                             COT.DATAVALIDADECOTACAO AS DATAVALIDADECOTACAO,
                                             COT.DATAVALIDADEPEDIDO AS DATAVALIDADEPEDIDO,
                                             COT.IDPVMOEDA AS IDPVMOEDA,
                                             PVMOEDA.DESCRICAO AS MOEDA,
                                             COT.AGRICOLA AS AGRICOLA,
                                             COT.OBSERVACAO AS OBSERVACAO,
                                             COT.DATACADASTRO AS DATACADASTRO,                                            
                                             PAR.NOME AS PARCEIRO,
                                             COALESCE(PAR.BLOQUEADO, 0) AS PARCEIROBLOQUEADO,
                                             TOT.QTDEITENS AS QTDEITENS,
                                             TOT.TOTALCOTACAO AS TOTALCOTACAO,
                                             CASE WHEN COALESCE(COT.STATUS, 1) = 1 THEN 'AGUARDANDO CLIENTE'
                                             ELSE 
                                               CASE WHEN COT.STATUS= 2 THEN 'CANCELADO'
                                               ELSE 
                                                 CASE WHEN COT.STATUS = 3 THEN 'ATENDIDO'
                                                 ELSE 
                                                   CASE WHEN COT.STATUS = 4 THEN 'PARCIALMENTE ATENDIDO'
                                                   ELSE 
                                                     CASE WHEN COT.STATUS = 5 THEN 'BLOQUEADO'
                                                     ELSE 
                                                       CASE WHEN COT.STATUS = 6 THEN 'APROVADO'
                                                       ELSE 'INDEFINIDO' 
                                                       END 
                                                     END 
                                                   END 
                                                 END 
                                               END
                                             END STATUS,
                                             LD.DESCRICAO AS FILIALDISTRIBUICAO,
                                             SC.IDSTATUSCOTACAO,
                                             SC.DESCRICAO AS STATUSCOTACAO,
                                            COT.FINALIZADO
                                        FROM COTACAO COT
                                       INNER JOIN ATENDIMENTO AT ON (AT.IDATENDIMENTO = COT.IDATENDIMENTO)
                                       LEFT JOIN (
                                                    SELECT IDCOTACAO,
                                                        COUNT(1) AS QTDEITENS,
                                                        SUM(QUANTIDADE * (VALORUNITARIO + CASE WHEN FRETENEGOCIADOPORTON > 0 THEN FRETENEGOCIADOPORTON ELSE FRETEUNITARIOPORTON END - DESCONTOEMBALAGEMPORTON)) AS TOTALCOTACAO
                                                    FROM COTACAOITEM
                                                    GROUP BY 1
                                                  ) TOT ON TOT.IDCOTACAO = COT.IDCOTACAO
                                       INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = AT.IDPARCEIRO
                                       INNER JOIN FILIAL FD ON FD.IDFILIAL = COT.IDFILIALDISTRIBUICAO
                                       INNER JOIN LOCAL LD ON LD.IDLOCAL = FD.IDLOCAL
                                       INNER JOIN STATUSCOTACAO SC USING (IDSTATUSCOTACAO)
                                       LEFT JOIN PVMOEDA ON PVMOEDA.IDPVMOEDA = COT.IDPVMOEDA
                                       WHERE AT.IDUSUARIO = @IDUSUARIO
                                         " + (IDParceiro == null ? string.Empty : " AND AT.IDPARCEIRO = @IDPARCEIRO ") + @"
                                         " + (DataInicio == null ? string.Empty : " AND (AT.DATAINICIO >= @DATAINICIO OR AT.DATAINICIO IS NULL)") + @"
                                          ORDER BY COT.DATACADASTRO DESC";

                // The user restriction is always applied. The partner and date parameters below
                // are bound only when their clauses were concatenated into the SQL.
                SQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                if (IDParceiro != null)
                {
                    SQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                }

                if (DataInicio != null)
                {
                    // DataInicio is compared with its time of day, unlike the DATE()-truncated
                    // filters in the other list methods.
                    SQL.ParamByName["DATAINICIO"] = DataInicio;
                }

                // Rows are ordered by quotation registration, newest first, even though the filter
                // is on the attendance start date.
                return SQL.Open<Cotacao>();
            }
        }

        /// <summary>
        /// Metodo para listar as cotacoes na aprovaÃ§Ã£o
        /// </summary>
        /// <param name="IDProfissional"></param>
        /// <param name="IDStatus"></param>
        /// <param name="IDUFFaturamento"></param>
        /// <param name="IDParceiro"></param>
        /// <param name="DataInicio"></param>
        /// <param name="DataFim"></param>
        /// <returns></returns>
        public List<Cotacao> GetCotacao_AprovacaoCotacoes(long IDProfissional, long? IDStatus = null, long? IDUFFaturamento = null, long? IDParceiro = null, DateTime? DataInicio = null, DateTime? DataFim = null)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Lists quotations for the approval screen. The attendance owner is
                // IDProfissional, while approval visibility is checked against the context user. A
                // quotation in status 'AA' appears only when one of its COTACAOBLOQUEIO rows
                // reaches an active PAPELPROCESSOUSUARIO row for the context user through the
                // process step and its roles. A quotation in status 'AP' appears only when a block
                // row names the context user as approver with the approved situation. Every other
                // status is excluded. BLOQUEADO is 1 exactly for 'AA'. Optional filters use the
                // '@X IS NULL OR' form, so the SQL text is fixed and every parameter is bound.
                SQL.SQL = @"SELECT
                                  COT.IDCOTACAO AS IDCOTACAO
                                , COT.IDATENDIMENTO AS IDATENDIMENTO
                                , PAR.IDPARCEIRO AS IDPARCEIRO
                                , PAR.NOME AS PARCEIRO
                                , COT.IDFILIALDISTRIBUICAO AS IDFILIALDISTRIBUICAO
                                , LD.DESCRICAO AS FILIALDISTRIBUICAO
                                , TOT.TOTALCOTACAO AS TOTALCOTACAO
                                , COT.DATACADASTRO AS DATACADASTRO
                                , COT.DATAVALIDADECOTACAO AS DATAVALIDADECOTACAO
                                , COT.DATAVALIDADEPEDIDO AS DATAVALIDADEPEDIDO
                                , CASE WHEN SC.SIGLA = 'AA' THEN 1 ELSE 0 END AS BLOQUEADO
                            FROM
                                COTACAO COT
                                JOIN ATENDIMENTO AT USING (IDATENDIMENTO)
                                LEFT JOIN (SELECT IDCOTACAO,
                                                COUNT(1) AS QTDEITENS,
                                                SUM(QUANTIDADE * (VALORUNITARIO + CASE WHEN FRETENEGOCIADOPORTON > 0 THEN FRETENEGOCIADOPORTON ELSE FRETEUNITARIOPORTON END - DESCONTOEMBALAGEMPORTON)) AS TOTALCOTACAO
                                            FROM COTACAOITEM
                                            GROUP BY IDCOTACAO
                                          ) TOT ON TOT.IDCOTACAO = COT.IDCOTACAO
                                JOIN PARCEIRO PAR USING (IDPARCEIRO)
                                INNER JOIN FILIAL FD ON FD.IDFILIAL = COT.IDFILIALDISTRIBUICAO
                                INNER JOIN LOCAL LD ON LD.IDLOCAL = FD.IDLOCAL
                                INNER JOIN STATUSCOTACAO SC USING (IDSTATUSCOTACAO)
                                LEFT JOIN CIDADE CID USING (IDCIDADE)
                            WHERE
                                AT.IDUSUARIO = @IDPROFISSIONAL
                                AND (@DATAINI IS NULL OR DATE(AT.DATACADASTRO) >= DATE(@DATAINI))
                                AND (@DATAFIM IS NULL OR DATE(AT.DATACADASTRO) <= DATE(@DATAFIM))
                                AND ( 
                                    (SC.SIGLA = 'AA' AND EXISTS (SELECT 1 
                                                                 FROM COTACAOBLOQUEIO CB
                                                                 JOIN ETAPAPROCESSO EP USING (IDETAPAPROCESSO)
                                                                 JOIN ETAPAPAPELPROCESSO EPP USING (IDETAPAPROCESSO)
                                                                 JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                                                                 WHERE PPU.ATIVO = 1
                                                                 AND PPU.IDUSUARIO = @IDUSUARIOCONTEXTO
                                                                 AND CB.IDCOTACAO = COT.IDCOTACAO)
                                    )
                                 OR (SC.SIGLA = 'AP' AND EXISTS(SELECT 1
                                                                FROM COTACAOBLOQUEIO CB
                                                                WHERE CB.IDCOTACAO = COT.IDCOTACAO
                                                                AND CB.IDUSUARIOAPROVACAO = @IDUSUARIOCONTEXTO
                                                                AND CB.SITUACAO = @SITUACAOAPROVADA)
                                    )
                                )
                                AND (@IDUFFATURAMENTO IS NULL OR CID.IDUNIDADEFEDERATIVA = @IDUFFATURAMENTO)
                                AND (@IDPARCEIRO IS NULL OR PAR.IDPARCEIRO = @IDPARCEIRO)
                                AND (@IDSTATUS IS NULL OR SC.IDSTATUSCOTACAO = @IDSTATUS)
                            ORDER BY 
                                COT.DATACADASTRO DESC";

                // IDProfissional chooses whose attendances are listed. The context user set on the
                // next line decides which blocked or approved quotations are visible.
                SQL.ParamByName["IDPROFISSIONAL"] = IDProfissional;
                SQL.ParamByName["IDUSUARIOCONTEXTO"] = Contexto.Instance.IDUsuario;
                SQL.ParamByName["IDSTATUS"] = IDStatus;
                // CIDADE is left-joined. With a UF filter given, a row with no matching city has a
                // null IDUNIDADEFEDERATIVA and is filtered out.
                SQL.ParamByName["IDUFFATURAMENTO"] = IDUFFaturamento;
                SQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                // A null DataInicio or DataFim leaves that side of the date range open. Both
                // bounds are compared by day only and are
                // inclusive, so a range from one day to that same day returns everything
                // registered on it.
                SQL.ParamByName["DATAINI"] = DataInicio;
                SQL.ParamByName["DATAFIM"] = DataFim;
                // The approved situation is matched as the enum member's name in text, so the
                // stored SITUACAO must equal that name exactly.
                SQL.ParamByName["SITUACAOAPROVADA"] = CotacaoBloqueioSituacao.Aprovada.ToString();

                return SQL.Open<Cotacao>();
            }
        }

        /// <summary>
        /// Metodo que salva as informacoes da cotacao
        /// </summary>
        /// <param name="Cotacao">Cotacao que esta sendo salva</param>
        /// <returns>Se salvou com sucesso</returns>
        public bool Salvar(Cotacao Cotacao)
        {
            // Existence is tested by reading the row through Get. An ID with no COTACAO row is
            // inserted under that same ID, and an existing one is updated. The two steps are
            // separate statements.
            if (this.Get(Cotacao.IDCotacao) == null)
                return this.Inserir(Cotacao);
            else
                return this.Atualizar(Cotacao);
        }

        /// <summary>
        /// Metodo que busca a cotacao
        /// </summary>
        /// <param name="IDCotacao">ID da cotacao</param>
        /// <returns>Cotacao</returns>
        public Cotacao Get(long IDCotacao)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // SELECT * returns every column, but Salvar uses the result only to test whether
                // the ID exists.
                SQL.SQL = @"SELECT *
                                FROM COTACAO
                               WHERE IDCOTACAO = @IDCOTACAO";

                SQL.ParamByName["IDCOTACAO"] = IDCotacao;

                // A missing ID gives the default result, which is the null that Salvar checks for.
                return SQL.OpenFirstOrDefault<Cotacao>();
            }
        }

        /// <summary>
        /// Metodo que insere a cotacao
        /// </summary>
        /// <param name="Cotacao">Entidade Cotacao</param>
        /// <returns>Inseriu com sucesso</returns>
        public bool Inserir(Cotacao Cotacao)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The row is inserted under the IDCotacao already set on the entity; no ID is
                // generated here. MOEDA is written only by this insert, because Atualizar does not
                // set it.
                SQL.SQL = @"INSERT 
                               INTO COTACAO (IDCOTACAO, 
                                             IDLOCALFATURAMENTO, 
                                             IDTIPONEGOCIACAO, 
                                             IDFILIALDISTRIBUICAO, 
                                             IDCONDICAODEPAGAMENTO, 
                                             IDSAFRA, 
                                             IDEMBALAGEM, 
                                             DATAENTREGA, 
                                             TIPOFRETE, 
                                             DATAVALIDADECOTACAO, 
                                             DATAVALIDADEPEDIDO, 
                                             IDPVMOEDA, 
                                             MOEDA,
                                             AGRICOLA, 
                                             OBSERVACAO, 
                                             DATACADASTRO, 
                                             IDATENDIMENTO, 
                                             STATUS, 
                                             DATAEDICAO,
                                             IDSTATUSCOTACAO,
                                             FINALIZADO)
                             VALUES (@IDCOTACAO,
                                     @IDLOCALFATURAMENTO,
                                     @IDTIPONEGOCIACAO,
                                     @IDFILIALDISTRIBUICAO,
                                     @IDCONDICAODEPAGAMENTO,
                                     @IDSAFRA,
                                     @IDEMBALAGEM,
                                     @DATAENTREGA,
                                     @TIPOFRETE,
                                     @DATAVALIDADECOTACAO,
                                     @DATAVALIDADEPEDIDO,
                                     @IDPVMOEDA,
                                     @MOEDA,
                                     @AGRICOLA,
                                     @OBSERVACAO,
                                     @DATACADASTRO,
                                     @IDATENDIMENTO,
                                     @STATUS, 
                                     @DATAEDICAO,
                                     @IDSTATUSCOTACAO,
                                     @FINALIZADO)";

                // Parameters are bound by name, so their order here does not have to match the
                // column order in the SQL.
                SQL.ParamByName["IDATENDIMENTO"] = Cotacao.IDAtendimento;
                SQL.ParamByName["IDCOTACAO"] = Cotacao.IDCotacao;
                SQL.ParamByName["IDLOCALFATURAMENTO"] = Cotacao.IDLocalFaturamento;
                SQL.ParamByName["IDTIPONEGOCIACAO"] = Cotacao.IDTipoNegociacao;
                SQL.ParamByName["IDFILIALDISTRIBUICAO"] = Cotacao.IDFilialDistribuicao;
                SQL.ParamByName["IDCONDICAODEPAGAMENTO"] = Cotacao.IDCondicaoDePagamento;
                SQL.ParamByName["IDSAFRA"] = Cotacao.IDSafra;
                SQL.ParamByName["IDEMBALAGEM"] = Cotacao.IDEmbalagem;
                SQL.ParamByName["DATAENTREGA"] = Cotacao.DataEntrega;
                SQL.ParamByName["TIPOFRETE"] = Cotacao.TipoFrete;
                SQL.ParamByName["DATAVALIDADECOTACAO"] = Cotacao.DataValidadeCotacao;
                SQL.ParamByName["DATAVALIDADEPEDIDO"] = Cotacao.DataValidadePedido;
                SQL.ParamByName["IDPVMOEDA"] = Cotacao.IDPVMoeda;
                SQL.ParamByName["MOEDA"] = Cotacao.Moeda;
                // Booleans are stored as 1 or 0.
                SQL.ParamByName["AGRICOLA"] = (Cotacao.Agricola ? 1 : 0);
                SQL.ParamByName["OBSERVACAO"] = Cotacao.Observacao;
                // Registration and edit times both come from the context clock, not from the
                // entity, so they are equal on a new row.
                SQL.ParamByName["DATACADASTRO"] = Contexto.Instance.DataHoraAtual;
                SQL.ParamByName["DATAEDICAO"] = Contexto.Instance.DataHoraAtual;
                // Status is written to STATUS and to IDSTATUSCOTACAO. GetCotacoes and
                // ListarCotacoes read the status back from IDSTATUSCOTACAO.
                SQL.ParamByName["STATUS"] = Cotacao.Status;
                SQL.ParamByName["IDSTATUSCOTACAO"] = Cotacao.Status; // Esta com mesmo numero da status
                SQL.ParamByName["FINALIZADO"] = (Cotacao.Finalizado ? 1 : 0);

                // Success means exactly one affected row.
                return SQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Metodo que atualiza uma cotacao
        /// </summary>
        /// <param name="Cotacao">Entidade Cotacao</param>
        /// <returns>Se atualizou com sucesso</returns>
        public bool Atualizar(Cotacao Cotacao)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // IDATENDIMENTO, DATACADASTRO and MOEDA are not in the SET list, so an update
                // keeps the attendance, registration time and currency text recorded at insert.
                SQL.SQL = @"UPDATE COTACAO 
                                SET IDLOCALFATURAMENTO = @IDLOCALFATURAMENTO,
                                    IDTIPONEGOCIACAO = @IDTIPONEGOCIACAO,
                                    IDFILIALDISTRIBUICAO = @IDFILIALDISTRIBUICAO,
                                    IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO,
                                    IDSAFRA = @IDSAFRA,
                                    IDEMBALAGEM = @IDEMBALAGEM,
                                    DATAENTREGA = @DATAENTREGA,
                                    TIPOFRETE = @TIPOFRETE,
                                    DATAVALIDADECOTACAO = @DATAVALIDADECOTACAO,
                                    DATAVALIDADEPEDIDO = @DATAVALIDADEPEDIDO,
                                    IDPVMOEDA = @IDPVMOEDA,
                                    AGRICOLA = @AGRICOLA,
                                    OBSERVACAO = @OBSERVACAO,
                                    STATUS = @STATUS,
                                    DATAEDICAO = @DATAEDICAO,
                                    IDSTATUSCOTACAO = @IDSTATUSCOTACAO,
                                    FINALIZADO = @FINALIZADO
                              WHERE IDCOTACAO = @IDCOTACAO";

                // IDCotacao only selects the row to update; it is never changed.
                SQL.ParamByName["IDCOTACAO"] = Cotacao.IDCotacao;
                SQL.ParamByName["IDLOCALFATURAMENTO"] = Cotacao.IDLocalFaturamento;
                SQL.ParamByName["IDTIPONEGOCIACAO"] = Cotacao.IDTipoNegociacao;
                SQL.ParamByName["IDFILIALDISTRIBUICAO"] = Cotacao.IDFilialDistribuicao;
                SQL.ParamByName["IDCONDICAODEPAGAMENTO"] = Cotacao.IDCondicaoDePagamento;
                SQL.ParamByName["IDSAFRA"] = Cotacao.IDSafra;
                SQL.ParamByName["IDEMBALAGEM"] = Cotacao.IDEmbalagem;
                SQL.ParamByName["DATAENTREGA"] = Cotacao.DataEntrega;
                SQL.ParamByName["TIPOFRETE"] = Cotacao.TipoFrete;
                SQL.ParamByName["DATAVALIDADECOTACAO"] = Cotacao.DataValidadeCotacao;
                SQL.ParamByName["DATAVALIDADEPEDIDO"] = Cotacao.DataValidadePedido;
                SQL.ParamByName["IDPVMOEDA"] = Cotacao.IDPVMoeda;
                SQL.ParamByName["AGRICOLA"] = (Cotacao.Agricola ? 1 : 0);
                SQL.ParamByName["OBSERVACAO"] = Cotacao.Observacao;
                SQL.ParamByName["STATUS"] = Cotacao.Status;
                // The mirroring of Status into IDSTATUSCOTACAO matches Inserir, so the two columns
                // stay equal across updates.
                SQL.ParamByName["IDSTATUSCOTACAO"] = Cotacao.Status;
                SQL.ParamByName["FINALIZADO"] = (Cotacao.Finalizado ? 1 : 0);
                // Each update refreshes DATAEDICAO from the context clock, whatever the entity
                // holds.
                SQL.ParamByName["DATAEDICAO"] = Contexto.Instance.DataHoraAtual;

                // A false result means no row with this ID matched, because IDCOTACAO selects at
                // most one row per ID.
                return SQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Metodo que exclui uma cotacao
        /// </summary>
        /// <param name="IDCotacao">ID da cotacao</param>
        /// <returns>Se excluiu com sucesso</returns>
        public bool Excluir(long IDCotacao)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only the COTACAO row is deleted. This statement does not remove rows in other
                // tables that refer to the quotation.
                SQL.SQL = @"DELETE FROM COTACAO WHERE IDCOTACAO = @IDCOTACAO";

                SQL.ParamByName["IDCOTACAO"] = IDCotacao;

                // A false result means no row with this ID existed.
                return SQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Metodo que salva as informaÃ§Ãµes do historico de uma cotaÃ§Ã£o
        /// </summary>
        /// <param name="itemHistorico">item do hitorico que esta sendo salvo</param>
        /// <returns>Se salvou com sucesso</returns>
        public bool SalvarHistoricoCotacao(CotacaoStatusHistorico itemHistorico)
        {
            // The new history ID is written onto the passed object before the insert runs, so it
            // stays set even when the insert reports false.
            itemHistorico.IDCotacaoStatusHistorico = new DralaTraDAO().GetNextID("COTACAOSTATUSHISTORICO", "IDCOTACAOSTATUSHISTORICO");

            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Each call adds one row recording a move from the previous status to the new one.
                // Existing history rows are never updated here.
                SQL.SQL = @"INSERT INTO COTACAOSTATUSHISTORICO 
                            (IDCOTACAOSTATUSHISTORICO, 
                             IDCOTACAO, 
                             IDSTATUSCOTACAOANTERIOR,
                             IDSTATUSCOTACAONOVO, 
                             DATAHORA, 
                             IDUSUARIO) 
                            VALUES (@IDCOTACAOSTATUSHISTORICO, 
                                     @IDCOTACAO, 
                                     @IDSTATUSCOTACAOANTERIOR, 
                                     @IDSTATUSCOTACAONOVO, 
                                     @DATAHORA, 
                                     @IDUSUARIO)";

                SQL.ParamByName["IDCOTACAOSTATUSHISTORICO"] = itemHistorico.IDCotacaoStatusHistorico;
                SQL.ParamByName["IDCOTACAO"] = itemHistorico.IDCotacao;
                SQL.ParamByName["IDSTATUSCOTACAOANTERIOR"] = itemHistorico.IDStatusCotacaoAnterior;
                SQL.ParamByName["IDSTATUSCOTACAONOVO"] = itemHistorico.IDStatusCotacaoNovo;
                // The timestamp and user come from the context, not from the item, so fields of
                // that kind on the item are ignored.
                SQL.ParamByName["DATAHORA"] = Contexto.Instance.DataHoraAtual;
                SQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                // Success means exactly one inserted row.
                return SQL.ExecSQL() == 1;
            }
        }

		/// <summary>
		///  MÃ©todo que recebe o PTAX do dia, caso ele exista na tabela retorna o mesmo caso conrÃ¡rio busca a primeira cotaÃ§Ã£o ANTERIOR a data
		/// </summary>
		/// <returns></returns>
		public CotacaoPtax GetPtaxPorData()
		{
			using (var SQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
			{
				// The inner query unions rows matched against today with rows dated before today.
				// The outer ORDER BY DATACOTACAO DESC and LIMIT 1 keep the most recent of them, so
				// an earlier rate is returned when none exists for the current day. Only VALOR is
				// returned; the other columns exist for the union and the ordering.
				SQL.SQL = @"SELECT VALOR AS VALOR
                                 FROM (SELECT IDCOTACAOPTAX,
                                              DATACOTACAO,
                                              VALOR
                                         FROM COTACAOPTAX
                                       WHERE DATE(DATACOTACAO) = CURRENT_TIMESTAMP
                                         UNION
                                       SELECT IDCOTACAOPTAX,
                                              MAX(DATACOTACAO) AS DATACOTACAO,
                                              VALOR
                                         FROM COTACAOPTAX
                                       WHERE DATE(DATACOTACAO) < CURRENT_TIMESTAMP
                                         GROUP BY IDCOTACAOPTAX
                                 ) AS VALORCOTACAO
                               ORDER BY DATACOTACAO DESC
                             LIMIT 1";

				// With no rows, the default result is returned instead of a value.
				return SQL.OpenFirstOrDefault<CotacaoPtax>();
			}
		}

		#endregion

	}

}
