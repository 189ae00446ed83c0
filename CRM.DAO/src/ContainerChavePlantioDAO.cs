/*
 * Reads plantings (Plantiocolheita rows) and data tied to them from the database: the physical
 * plots, the varieties and the summed area. Each method opens its own query through
 * Util.SQLQueryNewInstance on the inherited TransactionDB and disposes it when the method returns.
 * GetListPlantioByChave looks plantings up by a composite key. The other three methods take a list
 * of planting ids and return an empty list or zero without querying when that list is null or
 * empty.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
namespace CRM.DAO.dao
{
    public class ContainerChavePlantioDAO : AbstractDAO<Plantiocolheita>
    {
        public ContainerChavePlantioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        /// <summary>
        /// Partner, season and property always filter. Plot and variety filter by value when they
        /// are set. When one is unset, an exact key (ChaveParcial false) requires that column to be
        /// NULL, while a partial key leaves it unfiltered. Example: with IdTalhaoFisico null and
        /// ChaveParcial false, only plantings with no plot match; with ChaveParcial true, plantings
        /// on any plot match.
        /// </summary>
        public List<Plantiocolheita> GetListPlantioByChave(ContainerChavePlantio chavePlantio, bool ChaveParcial = false)
        {
            using (var SQL = Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // PROPRIEDADE is left-joined, but the WHERE condition on PROPRIEDADE.IDPROPRIEDADE
                // drops rows with no property, so only plantings linked to a property through
                // VINCULOIMOBILIARIO come back.
                SQL.SQL = @"SELECT DISTINCT
	                            PC.*
                            FROM ATENDIMENTO AT
                            INNER JOIN PLANTIOCOLHEITA PC ON (AT.IDATENDIMENTO = PC.IDATENDIMENTO)
                            LEFT JOIN VINCULOIMOBILIARIO VI ON PC.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                            LEFT JOIN PROPRIEDADE ON (PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE)
                            INNER JOIN SAFRA ON (SAFRA.IDSAFRA = PC.IDSAFRA)
	                            WHERE AT.IDPARCEIRO = @IDPARCEIRO
	                            AND PC.IDSAFRA = @IDSAFRA
	                            AND PROPRIEDADE.IDPROPRIEDADE = @IDPROPRIEDADE ";
                if (chavePlantio.IdTalhaoFisico.HasValue)
                {
                    SQL.ParamByName["IDTALHAOFISICO"] = chavePlantio.IdTalhaoFisico;
                    SQL.SQL += " AND PC.IDTALHAOFISICO = @IDTALHAOFISICO ";
                }

                else if (!ChaveParcial)
                {
                    SQL.SQL += " AND PC.IDTALHAOFISICO IS NULL ";
                }
                if (chavePlantio.IdVariedade.HasValue)
                {
                    SQL.ParamByName["IDVARIEDADE"] = chavePlantio.IdVariedade;
                    SQL.SQL += " AND PC.IDVARIEDADE = @IDVARIEDADE ";
                }
                else if (!ChaveParcial)
                {
                    SQL.SQL += " AND PC.IDVARIEDADE IS NULL ";
                }
                // The required parameters are bound after the optional clauses are appended. Every
                // parameter only has to be set before Open runs the assembled text.
                SQL.ParamByName["IDPARCEIRO"] = chavePlantio.IdParceiro;
                SQL.ParamByName["IDSAFRA"] = chavePlantio.IdSafra;
                SQL.ParamByName["IDPROPRIEDADE"] = chavePlantio.IdPropriedade;
                return SQL.Open<Plantiocolheita>();
            }
        }
        /// <summary>
        /// Busca a lista talhões físicos que estão salvos no plantio atráves
        /// da lista de identificadores de plantios
        /// </summary>
        /// <param name="ListIdPlantio">Lista de identificadores de plantios</param>
        /// <returns>Lista de talhões</returns>
        public List<Talhaofisico> GetListTalhaoFisicoByListIdPlantio(List<long> ListIdPlantio)
        {
            // This guard is needed because an empty list would build "IN()", which is not valid
            // SQL.
            if (ListIdPlantio == null || ListIdPlantio.Count < 1)
            {
                return new List<Talhaofisico>();
            }
            using (var SQL = Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The ids are written into the SQL text as numbers instead of being bound as
                // parameters. Example: ids 3 and 7 produce "IN(3,7)". DISTINCT returns a plot once
                // even when several of the listed plantings use it.
                SQL.SQL = @"SELECT DISTINCT 
                                T.IDTALHAOFISICO,
                                T.NOME,
                                T.AREA,
                                UN.SIGLA AS SIGLAUNIDADEDEMEDIDA
                            FROM TALHAOFISICO T
                            INNER JOIN PLANTIOCOLHEITA P ON P.IDTALHAOFISICO = T.IDTALHAOFISICO
                            INNER JOIN UNIDADEDEMEDIDA UN ON T.IDUNIDADEDEMEDIDA = UN.IDUNIDADEDEMEDIDA
                                WHERE P.IDPLANTIOCOLHEITA IN("
                + string.Join(",", ListIdPlantio.ToArray())
                + ")";
                return SQL.Open<Talhaofisico>();
            }
        }
        /// <summary>
        /// Busca a lista de variedades que estão salvas no plantio atráves da 
        /// lista de identificadores de plantios
        /// </summary>
        /// <param name="ListIdPlantio">Lista de identificadores de plantios</param>
        /// <returns>Lista de variedade</returns>
        public List<Variedade> GetListVariedadeByListIdPlantio(List<long> ListIdPlantio)
        {
            if (ListIdPlantio == null || ListIdPlantio.Count < 1)
            {
                return new List<Variedade>();
            }
            using (var SQL = Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The variety's description comes from its product. Plantings whose variety is not
                // active contribute nothing to the result.
                SQL.SQL = @"SELECT DISTINCT
                                V.IDVARIEDADE,
                                P.DESCRICAO
                              FROM VARIEDADE V
                              INNER JOIN PRODUTO P ON P.IDPRODUTO = V.IDPRODUTO
                              INNER JOIN PLANTIOCOLHEITA PLANTIO ON PLANTIO.IDVARIEDADE = V.IDVARIEDADE
                                WHERE PLANTIO.IDPLANTIOCOLHEITA IN("
                + string.Join(",", ListIdPlantio.ToArray())
                + @")
                                AND V.ATIVO = 1";
                return SQL.Open<Variedade>();
            }
        }

        /// <summary>
        /// Busca a área do plantio atráves da 
        /// lista de identificadores de plantios
        /// </summary>
        /// <param name="ListIdPlantio">Lista de identificadores de plantios</param>
        /// <returns>Retorna o valor da área do plantio</returns>
        public decimal GetAreaByListIdPlantio(List<long> ListIdPlantio)
        {
            // An empty or null list yields an area of zero, and no query is run.
            if (ListIdPlantio == null || ListIdPlantio.Count < 1)
            {
                return 0;
            }
            using (var SQL = Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // This sums the AREA column of the listed plantings. Example: areas 10.5 and 4
                // give 14.5. An id that matches no row adds nothing to the sum.
                SQL.SQL = @"SELECT SUM(AREA)
                              FROM PLANTIOCOLHEITA
                                WHERE IDPLANTIOCOLHEITA IN("
                + string.Join(",", ListIdPlantio.ToArray())
                + ")";
                return SQL.OpenFirstOrDefault<decimal>();
            }
        }
    }
}
