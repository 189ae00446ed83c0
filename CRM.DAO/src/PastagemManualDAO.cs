/*
 * Maps rows of PASTAGEMPRODUTOPASTAGEMMANUAL, which hold twelve monthly production values per
 * pasture product and year, to PastagemProdutoPastagemManual objects. It also derives month lists
 * from PASTAGEMPRODUTO joined to the product's SAZONALIDADEPRODUTO row. Every method opens and
 * disposes its own query object, built from the TransactionDB given to the constructor. The two
 * month-index methods load one pasture with its seasonal values into a PastagemProdutoMes and find
 * the last month of a continuous cycle. When no planting date is set or that cycle is complete,
 * they move the planting date to 1 January of the year, then walk twelve month offsets from the
 * planting date. Salvar writes a full row keyed by id, the duplicate-year and
 * continuous-seasonality checks are separate queries that nothing in this class calls, and
 * failures in the month-index methods and in Excluir become an empty list or false.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Reads and writes manually entered monthly production (one row per pasture product and year),
    /// and derives which calendar months a pasture produces from its planting date, end date and
    /// product seasonality.
    /// </summary>
    public class PastagemManualDAO : AbstractDAO<PastagemProdutoPastagemManual>
    {
        /// <summary>
        /// Both arguments are optional and are handed unchanged to AbstractDAO; TransactionDB is
        /// later passed to every SQLQueryNewInstance call in this class.
        /// </summary>
        public PastagemManualDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns null when no row has this id.
        /// </summary>
        public PastagemProdutoPastagemManual Get(long IdPastagemProdutoPastagemManual)
        {
            // The query object lives only for this call; the using block disposes it once the row
            // has been read.
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Selects every column of the table, so the returned entity carries both ids, the
                // year and all twelve monthly values.
                oSql.SQL = @"SELECT 
                                   IDPASTAGEMPRODUTOPASTAGEMMANUAL,
                                   IDPASTAGEMPRODUTO,
                                   ANO,
                                   PRODUCAO_MES1,
                                   PRODUCAO_MES2,
                                   PRODUCAO_MES3,
                                   PRODUCAO_MES4,
                                   PRODUCAO_MES5,
                                   PRODUCAO_MES6,
                                   PRODUCAO_MES7,
                                   PRODUCAO_MES8,
                                   PRODUCAO_MES9,
                                   PRODUCAO_MES10,
                                   PRODUCAO_MES11,
                                   PRODUCAO_MES12
                                   FROM PASTAGEMPRODUTOPASTAGEMMANUAL WHERE IDPASTAGEMPRODUTOPASTAGEMMANUAL = @IDPASTAGEMPRODUTOPASTAGEMMANUAL ";
                // The id is bound as a parameter rather than written into the SQL text.
                oSql.ParamByName["IDPASTAGEMPRODUTOPASTAGEMMANUAL"] = IdPastagemProdutoPastagemManual;
                // Open materialises the matching rows and FirstOrDefault keeps the first, so a
                // single object comes back even if several rows matched.
                return oSql.Open<PastagemProdutoPastagemManual>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Loads only id, year and product description, so the twelve monthly production values are
        /// left unset on the returned items.
        /// </summary>
        public List<PastagemProdutoPastagemManual> GetListPastagemManualPorIdPastagemProduto(long IDPastagemProduto)
        {
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The inner joins to PASTAGEMPRODUTO and PRODUTO mean a manual row is returned
                // only when its pasture product and that product's record both exist; the product
                // description is read alongside the year.
                oSql.SQL = @"SELECT
                                PPPM.IDPASTAGEMPRODUTOPASTAGEMMANUAL AS IDPASTAGEMPRODUTOPASTAGEMMANUAL,
                                PPPM.ANO AS ANO,
                                P.DESCRICAO AS PASTAGEMDESCRICAO
                                FROM PASTAGEMPRODUTOPASTAGEMMANUAL PPPM
                                INNER JOIN PASTAGEMPRODUTO PP ON PP.IDPASTAGEMPRODUTO = PPPM.IDPASTAGEMPRODUTO
                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PP.IDPRODUTO
                                WHERE PPPM.IDPASTAGEMPRODUTO = @IDPASTAGEMPRODUTO";
                oSql.ParamByName["IDPASTAGEMPRODUTO"] = IDPastagemProduto;
                // Every matching row is returned, in database order, as the query has no ORDER BY.
                return oSql.Open<PastagemProdutoPastagemManual>();
            }
        }

        /// <summary>
        /// Same joins and filter as the synchronous list method, run through OpenAsync.
        /// </summary>
        public async Task<List<PastagemProdutoPastagemManual>> GetListPastagemManualPorIdPastagemProdutoAsync(long IDPastagemProduto)
        {
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSql.SQL = @"SELECT
                                PPPM.IDPASTAGEMPRODUTOPASTAGEMMANUAL AS IDPASTAGEMPRODUTOPASTAGEMMANUAL,
                                PPPM.ANO AS ANO,
                                P.DESCRICAO AS PASTAGEM_DESCRICAO
                                FROM PASTAGEMPRODUTOPASTAGEMMANUAL PPPM
                                INNER JOIN PASTAGEMPRODUTO PP ON PP.IDPASTAGEMPRODUTO = PPPM.IDPASTAGEMPRODUTO
                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PP.IDPRODUTO
                                WHERE PPPM.IDPASTAGEMPRODUTO = @IDPASTAGEMPRODUTO";
                oSql.ParamByName["IDPASTAGEMPRODUTO"] = IDPastagemProduto;
                // Awaiting inside the using block keeps the query object alive until the read
                // completes; returning the task without await would dispose it before the query
                // ran.
                return await oSql.OpenAsync<PastagemProdutoPastagemManual>();
            }
        }

        /// <summary>
        /// Returns the monthly values of the first manual row whose pasture product belongs to this
        /// inspection and product; null when none matches.
        /// </summary>
        public async Task<PastagemProdutoPastagemManual> GetValoresProducaoPorIdVistoriaIdProdutoEAnoAsync(long? IdVistoria, long IdProduto, int? Ano = null)
        {
            // When Ano is null no year filter is added, and with no ORDER BY any matching year's
            // row may be the one returned.
            string sAno = Ano.HasValue ? $"AND PPPM.ANO = {Ano}" : string.Empty;

            // The year is spliced into the text as the digits of an int, while the two ids are
            // bound as parameters below.
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only the twelve PRODUCAO_MES columns are selected, so ids and year stay unset on
                // the returned object. The join ties the manual row to its pasture product, whose
                // IDPRODUTO and inspection id do the filtering.
                oSql.SQL = $@"SELECT 
                            	PPPM.PRODUCAO_MES1,
                            	PPPM.PRODUCAO_MES2,
                            	PPPM.PRODUCAO_MES3,
                            	PPPM.PRODUCAO_MES4,
                            	PPPM.PRODUCAO_MES5,
                            	PPPM.PRODUCAO_MES6,
                            	PPPM.PRODUCAO_MES7,
                            	PPPM.PRODUCAO_MES8,
                            	PPPM.PRODUCAO_MES9,
                            	PPPM.PRODUCAO_MES10,
                            	PPPM.PRODUCAO_MES11,
                            	PPPM.PRODUCAO_MES12
                            	FROM PASTAGEMPRODUTOPASTAGEMMANUAL PPPM
                            	INNER JOIN PASTAGEMPRODUTO PP ON PP.IDPASTAGEMPRODUTO = PPPM.IDPASTAGEMPRODUTO
                            	WHERE PP.IDPRODUTO = @IDPRODUTO AND PP.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIA {sAno}";

                oSql.ParamByName["IDPRODUTO"] = IdProduto;
                oSql.ParamByName["IDVISTORIA"] = IdVistoria;
               
                return await oSql.OpenFirstOrDefaultAsync<PastagemProdutoPastagemManual>();
            }
        }

        /// <summary>
        /// Same lookup as the async version, but the year is always required and bound as a
        /// parameter.
        /// </summary>
        public PastagemProdutoPastagemManual GetValoresProducaoPorIdVistoriaIdProdutoEAno(long? IdVistoria, long IdProduto, int Ano)
        {
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same columns and joins as the async lookup; the year comparison uses the @ANO
                // parameter instead of interpolated text.
                oSql.SQL = $@"SELECT 
                            	PPPM.PRODUCAO_MES1,
                            	PPPM.PRODUCAO_MES2,
                            	PPPM.PRODUCAO_MES3,
                            	PPPM.PRODUCAO_MES4,
                            	PPPM.PRODUCAO_MES5,
                            	PPPM.PRODUCAO_MES6,
                            	PPPM.PRODUCAO_MES7,
                            	PPPM.PRODUCAO_MES8,
                            	PPPM.PRODUCAO_MES9,
                            	PPPM.PRODUCAO_MES10,
                            	PPPM.PRODUCAO_MES11,
                            	PPPM.PRODUCAO_MES12
                            	FROM PASTAGEMPRODUTOPASTAGEMMANUAL PPPM
                            	INNER JOIN PASTAGEMPRODUTO PP ON PP.IDPASTAGEMPRODUTO = PPPM.IDPASTAGEMPRODUTO
                            	WHERE PP.IDPRODUTO = @IDPRODUTO AND PP.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIA AND PPPM.ANO = @ANO";

                oSql.ParamByName["IDPRODUTO"] = IdProduto;
                oSql.ParamByName["IDVISTORIA"] = IdVistoria;
                oSql.ParamByName["ANO"] = Ano;

                // Open loads all matching rows before FirstOrDefault picks one, so with several
                // pastures of the same product in one inspection the first in database order wins.
                return oSql.Open<PastagemProdutoPastagemManual>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Only Inclusao and Alterar set a statement; the same parameter set is bound for both.
        /// </summary>
        public bool Salvar(PastagemProdutoPastagemManual _PastagemManual, DCOperacao operacao = DCOperacao.Inclusao)
        {
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The switch only chooses the SQL text; parameter binding and execution after it
                // are shared by both operations.
                switch (operacao)
                {
                    // The primary key value comes from the entity, so the caller must set
                    // IdPastagemProdutoPastagemManual before inserting; nothing here generates it.
                    case DCOperacao.Inclusao:
                        oSql.SQL = @"INSERT
                                       INTO PASTAGEMPRODUTOPASTAGEMMANUAL(
                                                                         IDPASTAGEMPRODUTOPASTAGEMMANUAL,
                                                                         IDPASTAGEMPRODUTO,
                                                                         ANO,
                                                                         PRODUCAO_MES1,
                                                                         PRODUCAO_MES2,
                                                                         PRODUCAO_MES3,
                                                                         PRODUCAO_MES4,
                                                                         PRODUCAO_MES5,
                                                                         PRODUCAO_MES6,
                                                                         PRODUCAO_MES7,
                                                                         PRODUCAO_MES8,
                                                                         PRODUCAO_MES9,
                                                                         PRODUCAO_MES10,
                                                                         PRODUCAO_MES11,
                                                                         PRODUCAO_MES12)
                                                             VALUES(
                                                                    @IDPASTAGEMPRODUTOPASTAGEMMANUAL,
                                                                    @IDPASTAGEMPRODUTO,
                                                                    @ANO,
                                                                    @PRODUCAOMES1,
                                                                    @PRODUCAOMES2,
                                                                    @PRODUCAOMES3,
                                                                    @PRODUCAOMES4,
                                                                    @PRODUCAOMES5,
                                                                    @PRODUCAOMES6,
                                                                    @PRODUCAOMES7,
                                                                    @PRODUCAOMES8,
                                                                    @PRODUCAOMES9,
                                                                    @PRODUCAOMES10,
                                                                    @PRODUCAOMES11,
                                                                    @PRODUCAOMES12)";
                        break;

                    // Only the twelve monthly values are rewritten, and the row is located by its
                    // own id.
                    case DCOperacao.Alterar:
                        oSql.SQL = @"UPDATE PASTAGEMPRODUTOPASTAGEMMANUAL 
                                                                        SET  PRODUCAO_MES1 = @PRODUCAOMES1 ,
                                                                             PRODUCAO_MES2 = @PRODUCAOMES2,
                                                                             PRODUCAO_MES3 = @PRODUCAOMES3,
                                                                             PRODUCAO_MES4 = @PRODUCAOMES4,
                                                                             PRODUCAO_MES5 = @PRODUCAOMES5,
                                                                             PRODUCAO_MES6 = @PRODUCAOMES6,
                                                                             PRODUCAO_MES7 = @PRODUCAOMES7,
                                                                             PRODUCAO_MES8 = @PRODUCAOMES8,
                                                                             PRODUCAO_MES9 = @PRODUCAOMES9,
                                                                             PRODUCAO_MES10 = @PRODUCAOMES10,
                                                                             PRODUCAO_MES11 = @PRODUCAOMES11,
                                                                             PRODUCAO_MES12 = @PRODUCAOMES12
                                                                        WHERE IDPASTAGEMPRODUTOPASTAGEMMANUAL = @IDPASTAGEMPRODUTOPASTAGEMMANUAL";
                        break;
                }

                // The UPDATE references neither IDPASTAGEMPRODUTO nor ANO, so an edit never moves
                // a row to another pasture product or year.
                oSql.ParamByName["IDPASTAGEMPRODUTOPASTAGEMMANUAL"] = _PastagemManual.IdPastagemProdutoPastagemManual;
                oSql.ParamByName["IDPASTAGEMPRODUTO"] = _PastagemManual.IdPastagemProduto;
                oSql.ParamByName["ANO"] = _PastagemManual.Ano;
                // Parameter names drop the underscore of the column names: PRODUCAOMES1 carries
                // Producao_Mes1 into PRODUCAO_MES1, and so on through month twelve.
                oSql.ParamByName["PRODUCAOMES1"] = _PastagemManual.Producao_Mes1;
                oSql.ParamByName["PRODUCAOMES2"] = _PastagemManual.Producao_Mes2;
                oSql.ParamByName["PRODUCAOMES3"] = _PastagemManual.Producao_Mes3;
                oSql.ParamByName["PRODUCAOMES4"] = _PastagemManual.Producao_Mes4;
                oSql.ParamByName["PRODUCAOMES5"] = _PastagemManual.Producao_Mes5;
                oSql.ParamByName["PRODUCAOMES6"] = _PastagemManual.Producao_Mes6;
                oSql.ParamByName["PRODUCAOMES7"] = _PastagemManual.Producao_Mes7;
                oSql.ParamByName["PRODUCAOMES8"] = _PastagemManual.Producao_Mes8;
                oSql.ParamByName["PRODUCAOMES9"] = _PastagemManual.Producao_Mes9;
                oSql.ParamByName["PRODUCAOMES10"] = _PastagemManual.Producao_Mes10;
                oSql.ParamByName["PRODUCAOMES11"] = _PastagemManual.Producao_Mes11;
                oSql.ParamByName["PRODUCAOMES12"] = _PastagemManual.Producao_Mes12;
                // Success means exactly one affected row, so an update of a missing id returns
                // false.
                return oSql.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Any exception from the base Remove is swallowed and reported as false.
        /// </summary>
        public bool Excluir(long IdPastagemProdutoPastagemManual)
        {
            // The delete goes through the inherited Remove by id instead of SQL written in this
            // class.
            try
            {
                Remove(IdPastagemProdutoPastagemManual);
                // Reaching this line only means Remove did not throw; it says nothing about how
                // many rows were deleted.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Duplicate-year check: true when any row exists for this pasture product and year,
        /// including the row being edited itself.
        /// </summary>
        public bool PossuiPastagemManualMesmoAno(long IDPastagemProduto, int Ano)
        {
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only ANO is selected; the loaded objects are used for their count alone.
                oSql.SQL = @"SELECT ANO FROM PASTAGEMPRODUTOPASTAGEMMANUAL
                                        WHERE IDPASTAGEMPRODUTO = @IDPASTAGEMPRODUTO AND ANO = @ANO";

                oSql.ParamByName["IDPASTAGEMPRODUTO"] = IDPastagemProduto;
                oSql.ParamByName["ANO"] = Ano;
                // Count > 0 means at least one row, so two rows for the same year also give true.
                return oSql.Open<PastagemProdutoPastagemManual>().Count > 0;
            }
        }

        /// <summary>
        /// True when the product has at least one seasonality row flagged CONTINUO = 1.
        /// </summary>
        public bool PossuiSazonalidadeContinuaPorProduto(long idProduto)
        {
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // CONTINUO = 1 is tested directly, so seasonality rows with a null CONTINUO do not
                // count here, unlike the COALESCE used by the month-index queries, which treats
                // null as continuous.
                oSql.SQL = @"SELECT IDSAZONALIDADEPRODUTO FROM SAZONALIDADEPRODUTO WHERE IDPRODUTO = @IDPRODUTO AND CONTINUO = 1 ";
                oSql.ParamByName["IDPRODUTO"] = idProduto;
                return oSql.Open<Sazonalidadeproduto>().Count > 0;
            }
        }

        /// <summary>
        /// Returns the calendar months (1 to 12) of Ano in which the pasture product produces, in
        /// the order visited; any failure yields an empty list.
        /// </summary>
        public List<int> GetIndiceMesesProduzPastagemManual(long IdPastagemProduto, int Ano, bool PossuiSazonalidadeContinua = false, bool DataSelecionado = false)
        {
            // The query runs inside the try as well, so a database error also ends in the empty
            // list.
            try
            {
                using ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB);
                // Months are appended in loop order as they pass the filters below.
                var ret = new List<int>();
                // With PossuiSazonalidadeContinua, DataSelecionado picks non-continuous rows and
                // otherwise continuous ones; without it the null interpolates to nothing. Either
                // filter drops pastures with no seasonality row, because a null CONTINUO fails
                // both comparisons.
                var sSazonalidadeContinua = PossuiSazonalidadeContinua ? DataSelecionado ? " AND SP.CONTINUO = 0" : " AND SP.CONTINUO = 1" : null;
                // The LEFT JOIN keeps a pasture whose product has no seasonality row; its twelve
                // values then come back null and COALESCE makes CONTINUO true, so with no filter
                // it is treated as continuous and, having only null values, produces no month. The
                // inner join to VISTORIAREBANHOLEITEIRO drops a pasture product whose inspection
                // row is absent.
                var sql = $@"SELECT PP.IDPASTAGEMPRODUTO AS IDPASTAGEMPRODUTO, 
                                                                                    PP.IDPRODUTO AS IDPRODUTO,
                                                                                    PP.DATAPLANTIO AS DATAPLANTIO, 
                                                                                    SP.MES1_PROD AS PRODUCAO_JAN, 
                                                                                    SP.MES2_PROD AS PRODUCAO_FEV, 
                                                                                    SP.MES3_PROD AS PRODUCAO_MAR, 
                                                                                    SP.MES4_PROD AS PRODUCAO_ABR, 
                                                                                    SP.MES5_PROD AS PRODUCAO_MAI, 
                                                                                    SP.MES6_PROD AS PRODUCAO_JUN, 
                                                                                    SP.MES7_PROD AS PRODUCAO_JUL, 
                                                                                    SP.MES8_PROD AS PRODUCAO_AGO, 
                                                                                    SP.MES9_PROD AS PRODUCAO_SET, 
                                                                                    SP.MES10_PROD AS PRODUCAO_OUT, 
                                                                                    SP.MES11_PROD AS PRODUCAO_NOV, 
                                                                                    SP.MES12_PROD AS PRODUCAO_DEZ, 
                                                                                    COALESCE(SP.CONTINUO, 1) = 1 AS CONTINUO, 
                                                                                    PP.DATATERMINO AS DATATERMINO
                                                                               FROM PASTAGEMPRODUTO PP
                                                                              INNER JOIN PRODUTO ON PP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                              INNER JOIN VISTORIAREBANHOLEITEIRO VRL ON VRL.IDVISTORIAREBANHOLEITEIRO = PP.IDVISTORIAREBANHOLEITEIRO 
                                                                               LEFT JOIN SAZONALIDADEPRODUTO SP ON SP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                              WHERE PP.IDPASTAGEMPRODUTO = @IDPASTAGEMPRODUTO {sSazonalidadeContinua}";
               

                oSql.SQL = sql;
                oSql.ParamByName["IDPASTAGEMPRODUTO"] = IdPastagemProduto;
                
                // Only the first row is used if the product has several seasonality rows. No row
                // gives null, the field access below throws, and the catch returns an empty list.
                var oSazonalidadeProduto = oSql.Open<PastagemProdutoMes>().FirstOrDefault();
                // A year outside 1 to 9999 makes the DateTime constructor throw, which also ends
                // in the empty list.
                var dataInicio = new DateTime(Ano, 1, 1).Date;
                // Both bounds are midnight dates, and every date compared with them is taken with
                // .Date, so any day of December passes the upper test.
                var dataFim = new DateTime(Ano, 12, 31).Date;
                // Position 0 holds January's seasonal value and position 11 December's; the list
                // always has twelve entries, which fixes the loop at twelve passes.
                var listaProducoes = new List<decimal?>
                {
                    oSazonalidadeProduto.producao_jan,
                    oSazonalidadeProduto.producao_fev,
                    oSazonalidadeProduto.producao_mar,
                    oSazonalidadeProduto.producao_abr,
                    oSazonalidadeProduto.producao_mai,
                    oSazonalidadeProduto.producao_jun,
                    oSazonalidadeProduto.producao_jul,
                    oSazonalidadeProduto.producao_ago,
                    oSazonalidadeProduto.producao_set,
                    oSazonalidadeProduto.producao_out,
                    oSazonalidadeProduto.producao_nov,
                    oSazonalidadeProduto.producao_dez
                };

                // Holds the last month with a non-null production, only for continuous
                // seasonality. Values for January to April with the rest null give 4; all null or
                // non-continuous gives 0.
                int mesContinuoSazonalidade = 0;

                if (oSazonalidadeProduto.continuo)
                {
                    // Each later test overwrites the earlier one, so gaps are ignored: values only
                    // in January and March give 3, not 1.
                    if (oSazonalidadeProduto.producao_jan != null)
                    {
                        mesContinuoSazonalidade = 1;
                    }

                    if (oSazonalidadeProduto.producao_fev != null)
                    {
                        mesContinuoSazonalidade = 2;
                    }

                    if (oSazonalidadeProduto.producao_mar != null)
                    {
                        mesContinuoSazonalidade = 3;
                    }

                    if (oSazonalidadeProduto.producao_abr != null)
                    {
                        mesContinuoSazonalidade = 4;
                    }

                    if (oSazonalidadeProduto.producao_mai != null)
                    {
                        mesContinuoSazonalidade = 5;
                    }

                    if (oSazonalidadeProduto.producao_jun != null)
                    {
                        mesContinuoSazonalidade = 6;
                    }

                    if (oSazonalidadeProduto.producao_jul != null)
                    {
                        mesContinuoSazonalidade = 7;
                    }

                    if (oSazonalidadeProduto.producao_ago != null)
                    {
                        mesContinuoSazonalidade = 8;
                    }

                    if (oSazonalidadeProduto.producao_set != null)
                    {
                        mesContinuoSazonalidade = 9;
                    }

                    if (oSazonalidadeProduto.producao_out != null)
                    {
                        mesContinuoSazonalidade = 10;
                    }

                    if (oSazonalidadeProduto.producao_nov != null)
                    {
                        mesContinuoSazonalidade = 11;
                    }

                    if (oSazonalidadeProduto.producao_dez != null)
                    {
                        mesContinuoSazonalidade = 12;
                    }
                }

                // When true, the cycle is taken as already established, so DataPlantio becomes 1
                // January of Ano and list position i is calendar month i + 1.
                bool ciclannutualCompleto = false;

                // A missing planting date counts as a full cycle from January. A continuous
                // product counts as full when its first cycle ended by 1 January of Ano.
                if (!oSazonalidadeProduto.DataPlantio.HasValue || (oSazonalidadeProduto.DataPlantio.HasValue && oSazonalidadeProduto.continuo))
                {
                    if (!oSazonalidadeProduto.DataPlantio.HasValue)
                    {
                        // With the planting date set to 1 January, every offset in the loop below
                        // falls on a month of Ano.
                        oSazonalidadeProduto.DataPlantio = dataInicio;
                        ciclannutualCompleto = true;
                    }
                    else
                    {
                        // Planted 2022-09-15 with a value of 4: 2023-01-15 is on or before
                        // 2024-01-01, so for Ano 2024 every month is read from January.
                        if (oSazonalidadeProduto.DataPlantio.Value.Date.AddMonths(mesContinuoSazonalidade) <= dataInicio)
                        {
                            // The planting date changed here is only a working value on the loaded
                            // object; this method does not write it back.
                            oSazonalidadeProduto.DataPlantio = dataInicio;
                            ciclannutualCompleto = true;
                        }
                    }
                }

                // Position i is read as the i-th month after DataPlantio, not as a calendar month,
                // until DataPlantio is moved to 1 January.
                for (int i = 0; i < listaProducoes.Count(); i++)
                {
                    // Month number of the i-th month after the planting date: planted 2024-03-10,
                    // i = 0 gives 3 and i = 10 gives 1, which is January 2025. Only twelve offsets
                    // are visited, so a non-continuous pasture planted 2022-05-01 reaches no
                    // further than April 2023 and yields nothing for Ano 2024.
                    var mesPlantio = oSazonalidadeProduto.DataPlantio.Value.AddMonths(i).Month;
                    // This test does not depend on i, so it either fires on the first pass or
                    // never fires.
                    if (!ciclannutualCompleto && oSazonalidadeProduto.continuo)
                    {
                        // The first continuous cycle ends inside Ano; counting restarts at the
                        // month it ends and skips the months before it.
                        if (oSazonalidadeProduto.DataPlantio.Value.AddMonths(mesContinuoSazonalidade).Date <= dataFim)
                        {
                            // Setting the flag here keeps this block from running again on later
                            // passes.
                            ciclannutualCompleto = true;
                            mesPlantio = oSazonalidadeProduto.DataPlantio.Value.AddMonths(mesContinuoSazonalidade).Month;
                            // From here on AddMonths(i) lands on the first of calendar month i + 1
                            // of Ano, so later passes see position i, the month number and the
                            // year-window tests aligned.
                            oSazonalidadeProduto.DataPlantio = dataInicio;
                            // Planted 2024-03-10 with a value of 4: the cycle ends 2024-07-10, so
                            // mesPlantio is 7 and i becomes 6 (July). The loop's increment then
                            // continues with August.
                            i = mesPlantio - 1;
                        }
                    }
                    // A null seasonal value at this position means the product does not produce
                    // then, so that month is never added.
                    if ((listaProducoes[i] != null))
                    {
                        if (oSazonalidadeProduto.DataTermino.HasValue)
                        {
                            if (!oSazonalidadeProduto.DataTermino.HasValue)
                                continue;

                            // Both sides are shifted back by their day of month less one, so
                            // months are compared rather than days. Ending 2024-05-20 gives
                            // 2024-05-01. Planted 2024-01-10 with i = 5 gives 2024-06-01, which is
                            // later, so June is skipped.
                            var dataTermino = oSazonalidadeProduto.DataTermino.Value.Date.AddDays(-(oSazonalidadeProduto.DataTermino.Value.Day - 1));
                            // After a reset the planting day is 1, so the right side is simply the
                            // first of the month being tested.
                            if (dataTermino < (oSazonalidadeProduto.DataPlantio.Value.AddMonths(i).Date.AddDays(-(oSazonalidadeProduto.DataPlantio.Value.Day - 1))))
                                continue;
                        }

                        // Keeps only months that fall inside Ano. Planted 2023-11-05 with no
                        // continuous cycle: for Ano 2024, i = 0 is November 2023 and is dropped,
                        // while i = 2 is January 2024 and can add month 1.
                        if (oSazonalidadeProduto.DataPlantio.Value.AddMonths(i).Date >= dataInicio)
                        {
                            // Planted 2024-11-10, continuous with a value of 4: the cycle ends
                            // 2025-03-10, so no reset happens, only i = 0 and 1 (November and
                            // December) pass, and later offsets fall in 2025 and are dropped.
                            if (oSazonalidadeProduto.DataPlantio.Value.AddMonths(i).Date <= dataFim)
                            {
                                // mesPlantio, not i + 1, is stored; before any reset the two
                                // differ whenever planting was not in January.
                                ret.Add(mesPlantio);
                            }
                        }
                    }
                }

                // No month appears twice: without a reset the twelve offsets are twelve distinct
                // months, and after a reset the months run upward from the reset month to
                // December.
                return ret;
            }
            catch { return new List<int>(); }
        }

        /// <summary>
        /// Same derivation as GetIndiceMesesProduzPastagemManual, but the pasture is found by
        /// inspection and product, and it lists the months whose seasonality value is null.
        /// </summary>
        public List<int> GetIndiceMesesNaoProduzPastagemManualPorVistoriaEProdutoComAno(long IdVistoria, long IdProduto, int Ano, bool PossuiSazonalidadeContinua = false, bool DataSelecionado = false)
        {
            // As in the producing variant, a failed query, a missing row or an invalid year all
            // end in the empty list from the catch.
            try
            {
                using ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB);
                // Same CONTINUO filter rule as in GetIndiceMesesProduzPastagemManual, with the
                // same effect on pastures that have no seasonality row.
                var sSazonalidadeContinua = PossuiSazonalidadeContinua ? DataSelecionado ? " AND SP.CONTINUO = 0" : " AND SP.CONTINUO = 1" : null;
                var ret = new List<int>();
                // Filters by inspection and product instead of a pasture product id; the joins,
                // the LEFT JOIN to SAZONALIDADEPRODUTO and the COALESCE on CONTINUO match the
                // producing query.
                var sql = $@"SELECT                                             PP.IDPASTAGEMPRODUTO AS IDPASTAGEMPRODUTO, 
                                                                                    PP.IDPRODUTO AS IDPRODUTO,
                                                                                    PP.DATAPLANTIO AS DATAPLANTIO, 
                                                                                    SP.MES1_PROD AS PRODUCAO_JAN, 
                                                                                    SP.MES2_PROD AS PRODUCAO_FEV, 
                                                                                    SP.MES3_PROD AS PRODUCAO_MAR, 
                                                                                    SP.MES4_PROD AS PRODUCAO_ABR, 
                                                                                    SP.MES5_PROD AS PRODUCAO_MAI, 
                                                                                    SP.MES6_PROD AS PRODUCAO_JUN, 
                                                                                    SP.MES7_PROD AS PRODUCAO_JUL, 
                                                                                    SP.MES8_PROD AS PRODUCAO_AGO, 
                                                                                    SP.MES9_PROD AS PRODUCAO_SET, 
                                                                                    SP.MES10_PROD AS PRODUCAO_OUT, 
                                                                                    SP.MES11_PROD AS PRODUCAO_NOV, 
                                                                                    SP.MES12_PROD AS PRODUCAO_DEZ, 
                                                                                    COALESCE(SP.CONTINUO, 1) = 1 AS CONTINUO, 
                                                                                    PP.DATATERMINO AS DATATERMINO
                                                                               FROM PASTAGEMPRODUTO PP
                                                                              INNER JOIN PRODUTO ON PP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                              INNER JOIN VISTORIAREBANHOLEITEIRO VRL ON VRL.IDVISTORIAREBANHOLEITEIRO = PP.IDVISTORIAREBANHOLEITEIRO 
                                                                               LEFT JOIN SAZONALIDADEPRODUTO SP ON SP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                              WHERE PP.IDVISTORIAREBANHOLEITEIRO =  @IDVISTORIA AND PP.IDPRODUTO = @IDPRODUTO {sSazonalidadeContinua}";

                // Both ids are bound as parameters; only the optional CONTINUO condition is
                // spliced into the text.
                oSql.SQL = sql;
                oSql.ParamByName["IDVISTORIA"] = IdVistoria;
                oSql.ParamByName["IDPRODUTO"] = IdProduto;

                // If several pastures of this product exist in the inspection, only the first
                // returned row is used. No row leads to an exception and an empty list.
                var oSazonalidadeProduto = oSql.Open<PastagemProdutoMes>().FirstOrDefault();

                // Ano must lie between 1 and 9999 for these constructors; otherwise the exception
                // ends in the empty list.
                var dataInicio = new DateTime(Ano, 1, 1).Date;
                var dataFim = new DateTime(Ano, 12, 31).Date;
                // Index 0 is January's seasonal value and index 11 December's; here a null entry
                // is what gets reported.
                var listaProducoes = new List<decimal?>
                {
                    oSazonalidadeProduto.producao_jan,
                    oSazonalidadeProduto.producao_fev,
                    oSazonalidadeProduto.producao_mar,
                    oSazonalidadeProduto.producao_abr,
                    oSazonalidadeProduto.producao_mai,
                    oSazonalidadeProduto.producao_jun,
                    oSazonalidadeProduto.producao_jul,
                    oSazonalidadeProduto.producao_ago,
                    oSazonalidadeProduto.producao_set,
                    oSazonalidadeProduto.producao_out,
                    oSazonalidadeProduto.producao_nov,
                    oSazonalidadeProduto.producao_dez
                };

                // Latest month with a non-null value when the row is continuous, 0 otherwise,
                // found by the same overwriting chain of tests as the producing variant.
                int mesContinuoSazonalidade = 0;

                if (oSazonalidadeProduto.continuo)
                {
                    if (oSazonalidadeProduto.producao_jan != null)
                    {
                        mesContinuoSazonalidade = 1;
                    }

                    if (oSazonalidadeProduto.producao_fev != null)
                    {
                        mesContinuoSazonalidade = 2;
                    }

                    if (oSazonalidadeProduto.producao_mar != null)
                    {
                        mesContinuoSazonalidade = 3;
                    }

                    if (oSazonalidadeProduto.producao_abr != null)
                    {
                        mesContinuoSazonalidade = 4;
                    }

                    if (oSazonalidadeProduto.producao_mai != null)
                    {
                        mesContinuoSazonalidade = 5;
                    }

                    if (oSazonalidadeProduto.producao_jun != null)
                    {
                        mesContinuoSazonalidade = 6;
                    }

                    if (oSazonalidadeProduto.producao_jul != null)
                    {
                        mesContinuoSazonalidade = 7;
                    }

                    if (oSazonalidadeProduto.producao_ago != null)
                    {
                        mesContinuoSazonalidade = 8;
                    }

                    if (oSazonalidadeProduto.producao_set != null)
                    {
                        mesContinuoSazonalidade = 9;
                    }

                    if (oSazonalidadeProduto.producao_out != null)
                    {
                        mesContinuoSazonalidade = 10;
                    }

                    if (oSazonalidadeProduto.producao_nov != null)
                    {
                        mesContinuoSazonalidade = 11;
                    }

                    if (oSazonalidadeProduto.producao_dez != null)
                    {
                        mesContinuoSazonalidade = 12;
                    }
                }

                // Same meaning as in the producing variant: true once positions are read as
                // calendar months of Ano.
                bool ciclannutualCompleto = false;

                // No planting date, or a continuous product whose first cycle ended by 1 January
                // of Ano, starts the walk at January.
                if (!oSazonalidadeProduto.DataPlantio.HasValue || (oSazonalidadeProduto.DataPlantio.HasValue && oSazonalidadeProduto.continuo))
                {
                    if (!oSazonalidadeProduto.DataPlantio.HasValue)
                    {
                        oSazonalidadeProduto.DataPlantio = dataInicio;
                        ciclannutualCompleto = true;
                    }
                    else
                    {
                        // Planted 2023-10-01 with a value of 3 reaches 2024-01-01, which is not
                        // after the start, so for Ano 2024 the walk starts at January.
                        if (oSazonalidadeProduto.DataPlantio.Value.Date.AddMonths(mesContinuoSazonalidade) <= dataInicio)
                        {
                            oSazonalidadeProduto.DataPlantio = dataInicio;
                            ciclannutualCompleto = true;
                        }
                    }
                }

                // Twelve passes, one per position of the seasonal list, unless the reset below
                // jumps i forward.
                for (int i = 0; i < listaProducoes.Count(); i++)
                {
                    // Calendar month of the i-th month after the current planting date.
                    var mesPlantio = oSazonalidadeProduto.DataPlantio.Value.AddMonths(i).Month;
                    if (!ciclannutualCompleto && oSazonalidadeProduto.continuo)
                    {
                        // Planted 2024-03-10 with a value of 4: the first cycle ends 2024-07-10,
                        // inside 2024, so the walk restarts at July and the months before it are
                        // not examined.
                        if (oSazonalidadeProduto.DataPlantio.Value.AddMonths(mesContinuoSazonalidade).Date <= dataFim)
                        {
                            ciclannutualCompleto = true;
                            mesPlantio = oSazonalidadeProduto.DataPlantio.Value.AddMonths(mesContinuoSazonalidade).Month;
                            oSazonalidadeProduto.DataPlantio = dataInicio;
                            // The loop increment runs after this pass, so position mesPlantio - 1
                            // is examined now and the next pass moves to the month after.
                            i = mesPlantio - 1;
                        }
                    }
                    // Unlike the producing variant, no end-date or year-window filter is applied,
                    // so months of the planting year before Ano can also be listed.
                    if (listaProducoes[i] == null)
                    {
                        // With no seasonality row and no CONTINUO filter, all values are null and
                        // the row counts as continuous. Planting before Ano then lists months 1 to
                        // 12, and planting on 2024-03-10 for Ano 2024 lists 3 to 12.
                        ret.Add(mesPlantio);
                    }
                }
                // Months appear in walk order and, as in the producing variant, none repeats.
                return ret;
            }
            catch { return new List<int>(); }
        }


    }
}
