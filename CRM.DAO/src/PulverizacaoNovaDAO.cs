/*
 * Reads spraying records in four ways: today's sprayings for the current user's hierarchy, one
 * spraying matched by its visit's registration timestamp, all sprayings of one visit, and a
 * hierarchy-limited list with optional date and partner filters. Each method opens a new query
 * object tied to the TransactionDB handed to the base class, sets the SQL text and its parameters,
 * and then maps the rows with Open or OpenFirstOrDefault. The current time and user id come from
 * Contexto.Instance when a method runs, so the same call can return different rows later or for
 * another user.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Spraying records joined with visit, property, crop, stage, variety and partner details for
    /// listing.
    /// </summary>
    public class PulverizacaoNovaDAO : AbstractDAO<PulverizacaoNova>
    {
        /// <summary>
        /// Both arguments default to null and go unchanged to AbstractDAO; every query method below
        /// passes TransactionDB into SQLQueryNewInstance.
        /// </summary>
        public PulverizacaoNovaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Today's sprayings for users in the current user's hierarchy (SP_USUARIOHIERARQUIA).
        /// </summary>
        public List<PulverizacaoNova> GetListPulverizacao()
        {

            // The using block disposes the query object when the method returns, after Open has
            // produced the list.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Inner joins drop any spraying with no matching property, crop, stage, partner,
                // or visit user inside the hierarchy. Variety and product are left joins, so a
                // missing variety gives null CICLO and VARIEDADEDESCRICAO.
                oSQL.SQL = @"
                             WITH USUARIOSHIERARQUIA AS(
                   	            SELECT IDUSUARIO FROM SP_USUARIOHIERARQUIA(@IDUSUARIO)
                            )

                            SELECT
	                            PVC.IDPULVERIZACAONOVA,
                                A.IDATENDIMENTO,
                                T2.IDTIPODEATENDIMENTO,
                                U.IDUSUARIO,
                                PR.IDPROPRIEDADE,
                                C.IDCULTURA,
                                E.IDESTAGIO,
                                V.IDVARIEDADE,
	                            A.DATAINICIO AS DATAINICIOATENDIMENTO,
	                            PR.DESCRICAO AS PROPRIEDADEDESCRICAO,
	                            C.DESCRICAO AS CULTURADESCRICAO,
                                PROD.DESCRICAO AS VARIEDADEDESCRICAO,
	                            V.CICLO,
	                            PVC.AREA,
	                            PVC.DATAINICIO AS DATAINICIOPULVERIZACAO,
	                            PVC.DATAFIM AS DATAFIMPULVERIZACAO,
                                PAR.NOME AS DESCRICAOPARCEIRO
                            FROM
	                            PULVERIZACAONOVA PVC
                            INNER JOIN ATENDIMENTO A ON
	                            A.IDATENDIMENTO = PVC.IDATENDIMENTO
                            LEFT JOIN TIPODEATENDIMENTO T2 ON
	                            T2.IDTIPODEATENDIMENTO = A.IDTIPODEATENDIMENTO
                            INNER JOIN USUARIOSHIERARQUIA UH ON
                                UH.IDUSUARIO = A.IDUSUARIO
                            INNER JOIN USUARIO U ON
	                            U.IDUSUARIO = UH.IDUSUARIO
                            INNER JOIN PROPRIEDADE PR ON
	                            PR.IDPROPRIEDADE = PVC.IDPROPRIEDADE
                            INNER JOIN CULTURA C ON
	                            C.IDCULTURA = PVC.IDCULTURA
                            INNER JOIN ESTAGIO E ON	
                                E.IDESTAGIO = PVC.IDESTAGIO 
                            LEFT JOIN VARIEDADE V ON
                                V.IDVARIEDADE = PVC.IDVARIEDADE
                            LEFT JOIN PRODUTO PROD ON 
                                V.IDPRODUTO = PROD.IDPRODUTO                            
                            INNER JOIN PARCEIRO PAR ON 
                                PAR.IDPARCEIRO = A.IDPARCEIRO
                            WHERE A.DATAINICIO >= @DATAINICIO AND A.DATAINICIO < @DATAFIMDIA 
                            ORDER BY A.DATAINICIO DESC";

                // .Date sets the time to midnight. A.DATAINICIO is matched from that moment up to
                // the next midnight.
                oSQL.ParamByName["DATAINICIO"] = Contexto.Instance.DataHoraAtual.Date;
                // Example: if DataHoraAtual is 14:35 on some day, the window runs from 00:00 that
                // day inclusive to 00:00 the next day exclusive, so a visit starting exactly at
                // the next midnight counts toward the next day.
                oSQL.ParamByName["DATAFIMDIA"] = Contexto.Instance.DataHoraAtual.Date.AddDays(1);
                // This id feeds SP_USUARIOHIERARQUIA in the WITH clause, so the visible users are
                // worked out again on every call from whoever is the current user.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                // Columns reach Open under their SQL aliases, such as DATAINICIOATENDIMENTO and
                // DESCRICAOPARCEIRO, so renaming an alias changes what the mapping receives.
                return oSQL.Open<PulverizacaoNova>();
            }
        }
        /// <summary>
        /// Returns the first record whose visit DATACADASTRO equals the current date and time
        /// exactly, or null. Without ORDER BY, which row comes first among several is not fixed.
        /// </summary>
        public PulverizacaoNova GetPulverizacao()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Selects every spraying column plus the visit's DATACADASTRO, with no hierarchy
                // or join beyond ATENDIMENTO.
                oSQL.SQL = $@"SELECT 
	                            P.*, A.DATACADASTRO
                            FROM PULVERIZACAONOVA P
                            INNER JOIN ATENDIMENTO A ON P.IDATENDIMENTO = A.IDATENDIMENTO 
                            WHERE 1 = 1
                            AND A.DATACADASTRO = @DATACADASTRO ";

                // The full timestamp is bound, including the time part. Example: a visit
                // registered at 10:15:30 matches only when DataHoraAtual holds that same moment,
                // not any other time that day.
                oSQL.ParamByName["DATACADASTRO"] = Contexto.Instance.DataHoraAtual;

                return oSQL.OpenFirstOrDefault<PulverizacaoNova>();

            }
        }

        /// <summary>
        /// All sprayings of one visit. The id is inserted as an integer literal.
        /// </summary>
        public List<PulverizacaoNova> GetListPulverizacoesAtendimento(long IDAtendimento)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // Unlike the listing queries, this reads PULVERIZACAONOVA alone, so joined columns
                // such as PROPRIEDADEDESCRICAO or DESCRICAOPARCEIRO are not selected. The column
                // list comes from GetStringPersistableAttributes called with null. Example:
                // IDAtendimento 42 yields WHERE IDATENDIMENTO = 42.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes(null)} 
                              FROM PULVERIZACAONOVA
                                WHERE IDATENDIMENTO = {IDAtendimento}";
                return oSQL.Open<PulverizacaoNova>();
            }
        }

        /// <summary>
        /// Both filters are optional, and null skips its clause. The hierarchy restriction from
        /// SP_USUARIOHIERARQUIA always applies.
        /// </summary>
        public List<PulverizacaoNova> GetListPulverizacaoFiltros(DateTime? DataInicio, long? IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same joins and hierarchy as GetListPulverizacao but with no date window. Culture
                // description is selected twice, once as CULTURADESCRICAO and once as plain
                // DESCRICAO.
                oSQL.SQL = @"
                            WITH USUARIOSHIERARQUIA AS(
                   	            SELECT IDUSUARIO FROM SP_USUARIOHIERARQUIA(@IDUSUARIO)
                            )

                            SELECT
	                            PVC.IDPULVERIZACAONOVA,
                                A.IDATENDIMENTO,
                                T2.IDTIPODEATENDIMENTO,
                                U.IDUSUARIO,
                                PR.IDPROPRIEDADE,
                                C.IDCULTURA,
                                C.DESCRICAO AS CULTURADESCRICAO,
                                E.IDESTAGIO,
                                V.IDVARIEDADE,
                                PROD.DESCRICAO AS VARIEDADEDESCRICAO,
	                            A.DATAINICIO AS DATAINICIOATENDIMENTO,
	                            PR.DESCRICAO AS PROPRIEDADEDESCRICAO,
	                            C.DESCRICAO,
	                            V.CICLO,
	                            PVC.AREA,
	                            PVC.DATAINICIO AS DATAINICIOPULVERIZACAO,
	                            PVC.DATAFIM AS DATAFIMPULVERIZACAO,
                                PAR.NOME AS DESCRICAOPARCEIRO
                            FROM
	                            PULVERIZACAONOVA PVC
                            INNER JOIN ATENDIMENTO A ON
	                            A.IDATENDIMENTO = PVC.IDATENDIMENTO
                            LEFT JOIN TIPODEATENDIMENTO T2 ON
	                            T2.IDTIPODEATENDIMENTO = A.IDTIPODEATENDIMENTO
                            INNER JOIN USUARIOSHIERARQUIA UH ON
                                UH.IDUSUARIO = A.IDUSUARIO
                            INNER JOIN USUARIO U ON
	                            U.IDUSUARIO = UH.IDUSUARIO
                            INNER JOIN PROPRIEDADE PR ON
	                            PR.IDPROPRIEDADE = PVC.IDPROPRIEDADE
                            INNER JOIN CULTURA C ON
	                            C.IDCULTURA = PVC.IDCULTURA
                            INNER JOIN ESTAGIO E ON	
                                E.IDESTAGIO = PVC.IDESTAGIO
                            LEFT JOIN VARIEDADE V ON 
                                V.IDVARIEDADE = PVC.IDVARIEDADE
                            LEFT JOIN PRODUTO PROD ON 
                                V.IDPRODUTO = PROD.IDPRODUTO
                            INNER JOIN PARCEIRO PAR ON 
                                PAR.IDPARCEIRO = A.IDPARCEIRO
                            WHERE 1 = 1";

                // WHERE 1 = 1 lets each filter be appended independently with a leading AND.
                if (DataInicio.HasValue)
                {
                    // This is equality on A.DATAINICIO, not a day range. Example: passing a date
                    // at 00:00 matches only visits starting exactly at that midnight, whereas
                    // GetListPulverizacao takes everything from midnight up to the next midnight.
                    oSQL.SQL += " AND A.DATAINICIO = @DATAINICIO";
                    // Bound only inside the HasValue branch, so a parameter is never set for a
                    // clause that was not appended.
                    oSQL.ParamByName["DATAINICIO"] = DataInicio;
                }

                if (IDParceiro.HasValue)
                {
                    // Filters on the partner of the visit, since PAR is joined through
                    // A.IDPARCEIRO.
                    oSQL.SQL += " AND PAR.IDPARCEIRO = @IDPARCEIRO";
                    oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                }

                // Set on every call, whatever the filters, because the WITH clause always refers
                // to @IDUSUARIO.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                // ORDER BY goes last, after the optional filters.
                oSQL.SQL += " ORDER BY A.DATAINICIO DESC";

                // With both filters null, this returns every spraying of the users in the
                // hierarchy that passes the inner joins, with the newest visit start first.
                return oSQL.Open<PulverizacaoNova>();
            }
        }


    }
}
