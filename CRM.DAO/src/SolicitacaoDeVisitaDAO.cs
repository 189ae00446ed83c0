/*
 * Reads visit requests with their partner, location, property and service details joined in, and
 * records a cancellation justification on a visit. GetSolicitacaoVisita lists one user's visits in
 * a date range, with an optional partner filter. Visits that already have a cancellation
 * justification are left out of that list. SalvarJustificativa writes the justification together
 * with the current time from Contexto.Instance. After that write, the visit no longer appears in
 * GetSolicitacaoVisita, although Get still loads it by id. All SQL is handwritten and runs on
 * query objects bound to the DAO's TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class SolicitacaoDeVisitaDAO : AbstractDAO<SolicitacaoDeVisita>
    {
        public SolicitacaoDeVisitaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// IDParceiro of null or -1 means no partner filter. The date range compares calendar days
        /// only, so time of day in DataInicio and DataFim is ignored.
        /// </summary>
        public List<SolicitacaoDeVisita> GetSolicitacaoVisita(
            long IDUsuario, 
            long? IDParceiro,
            DateTime? DataInicio, 
            DateTime? DataFim)
        {
            List<SolicitacaoDeVisita> Dados = null;
            string SQL = string.Empty;
            string SQLAuxiliarFiltroParceiro = string.Empty;

            // The clause is appended only for a real partner id; -1 is handled the same as null.
            if (IDParceiro.HasValue && IDParceiro.Value != -1)
            {
                SQLAuxiliarFiltroParceiro = " AND SV.IDPARCEIRO = @IDPARCEIRO";
            }

            // The inner joins drop any visit whose VINCULOIMOBILIARIO, PROPRIEDADE, LOCAL or
            // PARCEIRO row is missing. The partner name comes from the location's partner
            // (LO.IDPARCEIRO), not from SV.IDPARCEIRO. BETWEEN is inclusive, so a range from 2 to
            // 5 of one month includes requests made at any time on the 5th. If either date is
            // null, the comparison is unknown in SQL and no row matches.
            SQL = @"SELECT SV.IDSOLICITACAODEVISITA AS IDSOLICITACAODEVISITA,
                                     SV.IDPARCEIRO AS IDPARCEIRO,
                                     P.NOME AS NOMEPARCEIRO,
                                     SV.IDLOCAL AS IDLOCAL,
                                     LO.ENDERECO AS ENDERECO,
                                     VI.IDPROPRIEDADE AS IDPROPRIEDADE,
                                     PR.DESCRICAO AS DESCRICAOPROPRIEDADE,
                                     SV.DATASOLICITACAO AS DATASOLICITACAO,
                                     SV.DATAHORADESEJADA AS DATAHORADESEJADA,
                                     SV.DATAAGENDADA AS DATAAGENDADA,
                                     SV.IDUSUARIO AS IDUSUARIO,
                                     SV.DATACADASTRO AS DATACADASTRO,
                                     SV.IDVINCULOIMOBILIARIO AS IDVINCULOIMOBILIARIO,
                                     SV.MOTIVOSOLICITACAO AS OBSERVACAO,
                                     SV.IDSERVICO AS IDSERVICO,
                                     SR.DESCRICAO AS DESCRICAOSERVICO
                               FROM SOLICITACAODEVISITA SV 
                               INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = SV.IDVINCULOIMOBILIARIO
                               INNER JOIN PROPRIEDADE PR ON PR.IDPROPRIEDADE = VI.IDPROPRIEDADE
                               INNER JOIN LOCAL LO ON LO.IDLOCAL = VI.IDLOCAL
                               INNER JOIN PARCEIRO P ON P.IDPARCEIRO = LO.IDPARCEIRO
                               LEFT JOIN SERVICO SR ON SR.IDSERVICO = SV.IDSERVICO
                               WHERE 
                                 SV.IDUSUARIO = @IDUSUARIO 
                                 AND DATE(SV.DATASOLICITACAO) BETWEEN DATE(@DATAINICIO) AND DATE(@DATAFIM)
                                 AND SV.JUSTIFICATIVADECANCELAMENTO IS NULL " +
                                 SQLAuxiliarFiltroParceiro;

            using (ISQLQuery ORMQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                ORMQuery.SQL = SQL;
                ORMQuery.ParamByName["IDUSUARIO"] = IDUsuario;
                // This test must stay identical to the one above, so the IDPARCEIRO parameter is
                // bound exactly when the SQL contains its placeholder.
                if (IDParceiro.HasValue && IDParceiro.Value != -1)
                {
                    ORMQuery.ParamByName["IDPARCEIRO"] = IDParceiro;
                }
                ORMQuery.ParamByName["DATAINICIO"] = DataInicio;
                ORMQuery.ParamByName["DATAFIM"] = DataFim;
                Dados = ORMQuery.Open<SolicitacaoDeVisita>();
            }

            // A null from Open is passed on as null; otherwise the list is returned, possibly
            // empty.
            if (Dados == null) return null;

            return Dados;
        }

        /// <summary>
        /// Loads one visit with more detail than the list query: the user's name, the service
        /// description, the linked agenda id and the contact phone. Cancelled visits are included
        /// here.
        /// </summary>
        public SolicitacaoDeVisita Get(long IDSolicitacaoDeVisita)
        {
            string SQL = string.Empty;

            // The LEFT JOINs leave NOMEUSUARIO, DESCRICAOSERVICO and IDAGENDA null when no row
            // matches. If several AGENDA rows point at the same visit, the join yields several
            // rows and OpenFirstOrDefault keeps only the first.
            SQL = @"SELECT SV.IDSOLICITACAODEVISITA AS IDSOLICITACAODEVISITA,
                                    SV.IDPARCEIRO AS IDPARCEIRO,
                                    P.NOME AS NOMEPARCEIRO,
                                    SV.IDLOCAL AS IDLOCAL,
                                    LO.ENDERECO AS ENDERECO,
                                    VI.IDPROPRIEDADE AS IDPROPRIEDADE,
                                    PR.DESCRICAO AS DESCRICAOPROPRIEDADE,
                                    SV.DATASOLICITACAO AS DATASOLICITACAO,
                                    SV.DATAAGENDADA AS DATAAGENDADA,
                                    SV.IDUSUARIO AS IDUSUARIO,
                                    SV.DATAHORADESEJADA AS DATAHORADESEJADA,
                                    SV.DATACADASTRO AS DATACADASTRO,
                                    SV.IDVINCULOIMOBILIARIO AS IDVINCULOIMOBILIARIO,
                                    SV.MOTIVOSOLICITACAO AS OBSERVACAO,
                                    U.NOME AS NOMEUSUARIO,
                                    SV.IDSERVICO AS IDSERVICO,
                                    S.DESCRICAO AS DESCRICAOSERVICO,
                                    A.IDAGENDA AS IDAGENDA,
                                    SV.TELEFONECONTATO AS TELEFONECONTATO
                               FROM SOLICITACAODEVISITA SV 
                               INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = SV.IDVINCULOIMOBILIARIO
                               INNER JOIN PROPRIEDADE PR ON PR.IDPROPRIEDADE = VI.IDPROPRIEDADE
                               INNER JOIN LOCAL LO ON LO.IDLOCAL = VI.IDLOCAL
                               INNER JOIN PARCEIRO P ON P.IDPARCEIRO = LO.IDPARCEIRO
                               LEFT JOIN SERVICO S ON S.IDSERVICO = SV.IDSERVICO
                               LEFT JOIN USUARIO U ON U.IDUSUARIO = SV.IDUSUARIO
                               LEFT JOIN AGENDA A ON A.IDSOLICITACAODEVISITA = SV.IDSOLICITACAODEVISITA
                               WHERE SV.IDSOLICITACAODEVISITA = @IDSOLICITACAODEVISITA";

            using (ISQLQuery ORMQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                ORMQuery.SQL = SQL;
                ORMQuery.ParamByName["IDSOLICITACAODEVISITA"] = IDSolicitacaoDeVisita;
                return ORMQuery.OpenFirstOrDefault<SolicitacaoDeVisita>();
            }
        }
        
        /// <summary>
        /// Overwrites any earlier justification and return time. The ExecSQL result is not checked,
        /// so an unknown id simply updates no row.
        /// </summary>
        public void SalvarJustificativa(long IDsolicitacaoDeVisita, string justificativa)
        {
            string SQL = string.Empty;

            SQL = @"UPDATE SOLICITACAODEVISITA SET
                                  JUSTIFICATIVADECANCELAMENTO = @JUSTIFICATIVADECANCELAMENTO,
                                  DATAHORARETORNO = @DATAHORARETORNO
                                  WHERE IDSOLICITACAODEVISITA = @IDSOLICITACAODEVISITA";

            using (ISQLQuery ORMQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                ORMQuery.SQL = SQL;
                ORMQuery.ParamByName["JUSTIFICATIVADECANCELAMENTO"] = justificativa;
                ORMQuery.ParamByName["IDSOLICITACAODEVISITA"] = IDsolicitacaoDeVisita;
                // The timestamp comes from Contexto.Instance.DataHoraAtual rather than from the
                // database clock.
                ORMQuery.ParamByName["DATAHORARETORNO"] = Contexto.Instance.DataHoraAtual;
                ORMQuery.ExecSQL();
            }
        }
    }
}
