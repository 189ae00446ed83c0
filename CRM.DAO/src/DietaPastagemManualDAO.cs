/*
 * Reads, writes and deletes DIETAPASTAGEMMANUAL rows. Each row holds twelve monthly consumption
 * values for one product within one DIETAREBANHOLEITEIRO diet. Each method opens its own ISQLQuery
 * from Contexto.Util on the shared TransactionDB, sets the SQL text, binds named parameters, and
 * then either maps rows to entities or executes a statement. The two consumption-total methods
 * first read the stored rows. For each row they load an animal count from REBANHOLACTANTES or
 * REBANHOLEITEIRO, scale every month through CalculaConsumo, and add the result into an
 * accumulator. The deletions by inspection select the matching rows first and remove each one
 * through Excluir, which turns any exception into false.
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
    /// Data access for DietaPastagemManual on top of AbstractDAO, which supplies Contexto,
    /// TransactionDB and the Remove used by Excluir. All queries share the transaction given to the
    /// constructor, so reads see uncommitted writes made through the same transaction.
    /// </summary>
    public class DietaPastagemManualDAO : AbstractDAO<DietaPastagemManual>
    {
        /// <summary>
        /// Both arguments are optional and go straight to the base class. Pass the caller's
        /// TransactionDB when these reads and writes must take part in a wider unit of work.
        /// </summary>
        public DietaPastagemManualDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Loads one row by its key, together with the diet's ANO and the product's DESCRICAO.
        /// Because both joins are INNER, a row whose diet or product no longer exists is not found.
        /// FirstOrDefault makes the result null when nothing matches.
        /// </summary>
        public DietaPastagemManual Get(long IdDietaPastagemManual)
        {
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSql.SQL = @"SELECT 
                                   DPP.IDDIETAPASTAGEMMANUAL,
                                   DPP.IDDIETA,
                                   DPP.IDPRODUTO,
                                   P.DESCRICAO AS PASTAGEMDESCRICAO,
                                   D.ANO AS ANO,
                                   DPP.CONSUMO_MES1,
                                   DPP.CONSUMO_MES2,
                                   DPP.CONSUMO_MES3,
                                   DPP.CONSUMO_MES4,
                                   DPP.CONSUMO_MES5,
                                   DPP.CONSUMO_MES6,
                                   DPP.CONSUMO_MES7,
                                   DPP.CONSUMO_MES8,
                                   DPP.CONSUMO_MES9,
                                   DPP.CONSUMO_MES10,
                                   DPP.CONSUMO_MES11,
                                   DPP.CONSUMO_MES12
                                   FROM DIETAPASTAGEMMANUAL DPP
                                   INNER JOIN DIETAREBANHOLEITEIRO D ON D.IDDIETAREBANHOLEITEIRO = DPP.IDDIETA
                                   INNER JOIN PRODUTO P ON P.IDPRODUTO = DPP.IDPRODUTO 
                                   WHERE DPP.IDDIETAPASTAGEMMANUAL = @IDDIETAPASTAGEMMANUAL ";

                // The key is bound as a named parameter rather than concatenated into the SQL
                // text.
                oSql.ParamByName["IDDIETAPASTAGEMMANUAL"] = IdDietaPastagemManual;
                return oSql.Open<DietaPastagemManual>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns one aggregated entry per product for an inspection and year. Each month holds
        /// the sum, over every matching stored row, of the stored value times 30 times that row's
        /// herd animal count. Only IDProduto, PastagemDescricao and the twelve months are filled on
        /// the returned entries.
        /// </summary>
        public async Task<List<DietaPastagemManual>> GetConsumosDeDietasPorIdVistoriaAnoECategoriaAnimalAsync(long IDVistoria, int Ano, List<long> IdsCategoria = null)
        {
            List<DietaPastagemManual> _dietasPastagemManual;
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // A null or empty category list means no category filter, so rows from every
                // animal category of the inspection are included.
                bool _filtraCategoria = IdsCategoria != null && IdsCategoria.Count() > 0;
                // Builds one placeholder per category id. For example, ids [3, 8] give " AND
                // RL.IDCATEGORIAANIMAL in (@IDCATEGORIA0,@IDCATEGORIA1)". The values themselves
                // are bound in the loop below, under the same indexes.
                string _SQLCategoria = _filtraCategoria ? String.Format(" AND RL.IDCATEGORIAANIMAL in ({0})", String.Join(",", IdsCategoria.Select((id, i) => "@IDCATEGORIA" + i))) : String.Empty;

                oSql.SQL = @"SELECT   
                                       P.DESCRICAO AS PASTAGEM_DESCRICAO,
		                         	   DPP.IDPRODUTO,
		                         	   RL.IDCATEGORIAANIMAL AS IDCATEGORIAANIMALREBANHO,
                                       DRL.IDREBANHOLEITEIRO AS DIETAIDREBANHOLEITEIRO,
                                       DRL.IDREBANHOLACTANTES AS DIETAIDREBANHOLACTANTES,
                                       DRL.ANO AS ANO,
                                       DPP.CONSUMO_MES1 AS CONSUMO_MES1,
		                         		   DPP.CONSUMO_MES2 AS CONSUMO_MES2,
		                         		   DPP.CONSUMO_MES3 AS CONSUMO_MES3,
		                         		   DPP.CONSUMO_MES4 AS CONSUMO_MES4,
		                         		   DPP.CONSUMO_MES5 AS CONSUMO_MES5,
		                         		   DPP.CONSUMO_MES6 AS CONSUMO_MES6,
		                         		   DPP.CONSUMO_MES7 AS CONSUMO_MES7,
		                         		   DPP.CONSUMO_MES8 AS CONSUMO_MES8,
		                         		   DPP.CONSUMO_MES9 AS CONSUMO_MES9,
		                         		   DPP.CONSUMO_MES10 AS CONSUMO_MES10,
		                         		   DPP.CONSUMO_MES11 AS CONSUMO_MES11,
		                         		   DPP.CONSUMO_MES12 AS CONSUMO_MES12
		                         	FROM DIETAPASTAGEMMANUAL DPP
		                         	INNER JOIN DIETAREBANHOLEITEIRO DRL ON DRL.IDDIETAREBANHOLEITEIRO = DPP.IDDIETA
		                         	INNER JOIN REBANHOLEITEIRO RL ON RL.IDREBANHOLEITEIRO = DRL.IDREBANHOLEITEIRO
                                    INNER JOIN PRODUTO P ON P.IDPRODUTO = DPP.IDPRODUTO
		                         	WHERE RL.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIA AND DRL.ANO = @ANO " + _SQLCategoria;

                oSql.ParamByName["IDVISTORIA"] = IDVistoria;
                oSql.ParamByName["ANO"] = Ano;
                // Each index i binds IDCATEGORIA+i, which must match the placeholder names
                // generated above in the same order.
                if (_filtraCategoria)
                {
                    for (int i = 0; i < IdsCategoria.Count; i++)
                    {
                        oSql.ParamByName["IDCATEGORIA" + i] = IdsCategoria[i];
                    }
                }
                // The raw rows are read fully before the query is disposed; the aggregation below
                // runs on this in-memory list.
                _dietasPastagemManual = await oSql.OpenAsync<DietaPastagemManual>();
            }
            // Accumulator keyed by IDProduto. Each product is added only once, so it holds at most
            // one entry per product.
            var _dietasFinal = new List<DietaPastagemManual>();
            foreach (DietaPastagemManual item in _dietasPastagemManual)
            {
                bool possuinaLista = false;
                DietaPastagemManual _dieta;
                // Since the accumulator never holds duplicates, this count is 0 or 1. A match
                // reuses the existing entry, which is mutated in place. Otherwise a new entry is
                // started, copying the product id and description from the current row.
                if (_dietasFinal.Where(x => x.IDProduto == item.IDProduto).Count() == 1)
                {
                    possuinaLista = true;
                    _dieta = _dietasFinal.Where(x => x.IDProduto == item.IDProduto).First();
                }
                else
                {
                    _dieta = new DietaPastagemManual();
                    _dieta.IDProduto = item.IDProduto;
                    _dieta.PastagemDescricao = item.PastagemDescricao;
                }
                // Stays 0 when the herd row is not found. Every month of that row then contributes
                // 0, which still turns a null month into 0.
                int NumerodeAnimais = 0;
                using (ISQLQuery oSqlRL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
                {
                    // A row that has a lactating-herd id takes its animal count from
                    // REBANHOLACTANTES. A row without one falls back to the REBANHOLEITEIRO id of
                    // its diet.
                    if (item.DietaIdrebanhoLactantes != null)
                    {
                        oSqlRL.SQL = @"SELECT RL.IDREBANHOLACTANTES,RL.NUMEROANIMAIS FROM REBANHOLACTANTES RL ";
                        oSqlRL.ParamByName["@IDREBANHOLACTANTES"] = item.DietaIdrebanhoLactantes;
                        List<Rebanholactantes> _rl = await oSqlRL.OpenAsync<Rebanholactantes>();
                        // The rows are matched to the item's lactating-herd id here, in memory.
                        // The first match supplies the count, which is cast to int.
                        Rebanholactantes _rebanholactantes = _rl.Where(x => x.idrebanholactantes == item.DietaIdrebanhoLactantes).FirstOrDefault();
                        NumerodeAnimais = _rebanholactantes == null ? 0 : (int)_rebanholactantes.Numeroanimais;
                    }
                    else
                    {
                        oSqlRL.SQL = @"SELECT RL.IDREBANHOLEITEIRO,RL.NUMEROANIMAIS FROM REBANHOLEITEIRO RL";
                        List<Rebanholeiteiro> _rl = await oSqlRL.OpenAsync<Rebanholeiteiro>();
                        // Same in-memory lookup against REBANHOLEITEIRO, using the item's
                        // DietaIdRebanhoLeiteiro. A missing herd leaves NumerodeAnimais at 0.
                        Rebanholeiteiro _rebanholeiteiro = _rl.Where(x => x.idrebanholeiteiro == item.DietaIdRebanhoLeiteiro).FirstOrDefault();
                        NumerodeAnimais = _rebanholeiteiro == null ? 0 : _rebanholeiteiro.Numeroanimais;
                    }
                }
                // A null stored month is skipped, so a month stays null only when every row for
                // that product is null there. Otherwise the scaled value is added to the running
                // total. For example, month values 2 and 4 with herds of 10 and 5 animals give
                // 2*30*10 + 4*30*5 = 600 + 600 = 1200.
                if (item.Consumo_Mes1 != null)
                {
                    _dieta.Consumo_Mes1 = _dieta.Consumo_Mes1 != null ? _dieta.Consumo_Mes1 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes1)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes1));
                }
                if (item.Consumo_Mes2 != null)
                {
                    _dieta.Consumo_Mes2 = _dieta.Consumo_Mes2 != null ? _dieta.Consumo_Mes2 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes2)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes2));
                }
                if (item.Consumo_Mes3 != null)
                {
                    _dieta.Consumo_Mes3 = _dieta.Consumo_Mes3 != null ? _dieta.Consumo_Mes3 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes3)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes3));
                }
                if (item.Consumo_Mes4 != null)
                {
                    _dieta.Consumo_Mes4 = _dieta.Consumo_Mes4 != null ? _dieta.Consumo_Mes4 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes4)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes4));
                }
                if (item.Consumo_Mes5 != null)
                {
                    _dieta.Consumo_Mes5 = _dieta.Consumo_Mes5 != null ? _dieta.Consumo_Mes5 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes5)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes5));
                }
                if (item.Consumo_Mes6 != null)
                {
                    _dieta.Consumo_Mes6 = _dieta.Consumo_Mes6 != null ? _dieta.Consumo_Mes6 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes6)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes6));
                }
                if (item.Consumo_Mes7 != null)
                {
                    _dieta.Consumo_Mes7 = _dieta.Consumo_Mes7 != null ? _dieta.Consumo_Mes7 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes7)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes7));
                }
                if (item.Consumo_Mes8 != null)
                {
                    _dieta.Consumo_Mes8 = _dieta.Consumo_Mes8 != null ? _dieta.Consumo_Mes8 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes8)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes8));
                }
                if (item.Consumo_Mes9 != null)
                {
                    _dieta.Consumo_Mes9 = _dieta.Consumo_Mes9 != null ? _dieta.Consumo_Mes9 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes9)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes9));
                }
                if (item.Consumo_Mes10 != null)
                {
                    _dieta.Consumo_Mes10 = _dieta.Consumo_Mes10 != null ? _dieta.Consumo_Mes10 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes10)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes10));
                }
                if (item.Consumo_Mes11 != null)
                {
                    _dieta.Consumo_Mes11 = _dieta.Consumo_Mes11 != null ? _dieta.Consumo_Mes11 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes11)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes11));
                }
                if (item.Consumo_Mes12 != null)
                {
                    _dieta.Consumo_Mes12 = _dieta.Consumo_Mes12 != null ? _dieta.Consumo_Mes12 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes12)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes12));
                }
                // Entries taken from the accumulator were already updated in place. Only a newly
                // created entry needs to be added.
                if (!possuinaLista)
                {
                    _dietasFinal.Add(_dieta);
                }
            }
            return _dietasFinal;
        }

        /// <summary>
        /// Same monthly scaling and summing as the async aggregation, but all matching rows fall
        /// into one result object regardless of herd. Passing null for IDVistoria searches every
        /// inspection. Passing -1 for IDDietaPastagemManual excludes no row; any other value leaves
        /// that row out of the total. With no matching rows, the result is a new object whose
        /// months are all null.
        /// </summary>
        public DietaPastagemManual GetConsumoDeDietasPorIdVistoriaIdProdutoEAno(long? IDVistoria, long IDDietaPastagemManual, long IDProduto, int Ano)
        {
            List<DietaPastagemManual> _dietasPastagemManual;
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // -1 is the value that switches the exclusion off. Any other id adds a <> clause,
                // which leaves that row out of the total.
                string _ignorarPastagemManual = IDDietaPastagemManual != -1L ? " AND DPP.IDDIETAPASTAGEMMANUAL <> @IDDIETAPASTAGEMMANUAL" : String.Empty;
                // "WHERE 1 = 1" gives the AND clauses appended after it something to attach to
                // when no inspection filter is wanted.
                string _filtroIdVistoria = IDVistoria == null ? "WHERE 1 = 1" : "WHERE RL.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIA";
                oSql.SQL = @"SELECT   
                                       DRL.IDREBANHOLEITEIRO AS DIETAIDREBANHOLEITEIRO,
                                       DRL.IDREBANHOLACTANTES AS DIETAIDREBANHOLACTANTES,
                                       DRL.ANO AS ANO,
                                       DPP.CONSUMO_MES1 AS CONSUMO_MES1,
		                         		   DPP.CONSUMO_MES2 AS CONSUMO_MES2,
		                         		   DPP.CONSUMO_MES3 AS CONSUMO_MES3,
		                         		   DPP.CONSUMO_MES4 AS CONSUMO_MES4,
		                         		   DPP.CONSUMO_MES5 AS CONSUMO_MES5,
		                         		   DPP.CONSUMO_MES6 AS CONSUMO_MES6,
		                         		   DPP.CONSUMO_MES7 AS CONSUMO_MES7,
		                         		   DPP.CONSUMO_MES8 AS CONSUMO_MES8,
		                         		   DPP.CONSUMO_MES9 AS CONSUMO_MES9,
		                         		   DPP.CONSUMO_MES10 AS CONSUMO_MES10,
		                         		   DPP.CONSUMO_MES11 AS CONSUMO_MES11,
		                         		   DPP.CONSUMO_MES12 AS CONSUMO_MES12
		                         	FROM DIETAPASTAGEMMANUAL DPP
		                         	INNER JOIN DIETAREBANHOLEITEIRO DRL ON DRL.IDDIETAREBANHOLEITEIRO = DPP.IDDIETA
		                         	INNER JOIN REBANHOLEITEIRO RL ON RL.IDREBANHOLEITEIRO = DRL.IDREBANHOLEITEIRO
		                         	" + _filtroIdVistoria + @" AND DPP.IDPRODUTO = @IDPRODUTO AND DRL.ANO = @ANO " + _ignorarPastagemManual;

                // The inspection parameter is bound only when the filter text that uses it was
                // added above.
                if (IDVistoria != null)
                {
                    oSql.ParamByName["IDVISTORIA"] = IDVistoria.Value;
                }
                oSql.ParamByName["IDPRODUTO"] = IDProduto;
                oSql.ParamByName["ANO"] = Ano;
                // Always bound, even when the exclusion clause was not added to the SQL.
                oSql.ParamByName["IDDIETAPASTAGEMMANUAL"] = IDDietaPastagemManual;
                _dietasPastagemManual = oSql.Open<DietaPastagemManual>();
            }
            // Single accumulator for all rows. Only the twelve month properties are set on it, so
            // ids and description stay at their defaults.
            var _dietaEncontrada = new DietaPastagemManual();
            foreach (DietaPastagemManual item in _dietasPastagemManual)
            {
                int NumerodeAnimais = 0;
                using (ISQLQuery oSqlRL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
                {
                    // Same herd lookup as in the async aggregation: the lactating herd when the
                    // row has one, otherwise the dairy herd. A missing herd gives 0 animals.
                    if (item.DietaIdrebanhoLactantes != null)
                    {
                        oSqlRL.SQL = @"SELECT RL.IDREBANHOLACTANTES,RL.NUMEROANIMAIS FROM REBANHOLACTANTES RL ";
                        oSqlRL.ParamByName["@IDREBANHOLACTANTES"] = item.DietaIdrebanhoLactantes;
                        List<Rebanholactantes> _rl = oSqlRL.Open<Rebanholactantes>();
                        Rebanholactantes _rebanholactantes = _rl.Where(x => x.idrebanholactantes == item.DietaIdrebanhoLactantes).FirstOrDefault();
                        NumerodeAnimais = _rebanholactantes == null ? 0 : (int)_rebanholactantes.Numeroanimais;
                    }
                    else
                    {
                        oSqlRL.SQL = @"SELECT RL.IDREBANHOLEITEIRO,RL.NUMEROANIMAIS FROM REBANHOLEITEIRO RL";
                        List<Rebanholeiteiro> _rl = oSqlRL.Open<Rebanholeiteiro>();
                        Rebanholeiteiro _rebanholeiteiro = _rl.Where(x => x.idrebanholeiteiro == item.DietaIdRebanhoLeiteiro).FirstOrDefault();
                        NumerodeAnimais = _rebanholeiteiro == null ? 0 : _rebanholeiteiro.Numeroanimais;
                    }
                }
                // A null stored month is skipped, and the first non-null month starts the total.
                // For example, a single row with 1.5 in month 1 and 20 animals gives 1.5*30*20 =
                // 900.
                if (item.Consumo_Mes1 != null)
                {
                    _dietaEncontrada.Consumo_Mes1 = _dietaEncontrada.Consumo_Mes1 != null ? _dietaEncontrada.Consumo_Mes1 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes1)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes1));
                }
                if (item.Consumo_Mes2 != null)
                {
                    _dietaEncontrada.Consumo_Mes2 = _dietaEncontrada.Consumo_Mes2 != null ? _dietaEncontrada.Consumo_Mes2 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes2)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes2));
                }
                if (item.Consumo_Mes3 != null)
                {
                    _dietaEncontrada.Consumo_Mes3 = _dietaEncontrada.Consumo_Mes3 != null ? _dietaEncontrada.Consumo_Mes3 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes3)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes3));
                }
                if (item.Consumo_Mes4 != null)
                {
                    _dietaEncontrada.Consumo_Mes4 = _dietaEncontrada.Consumo_Mes4 != null ? _dietaEncontrada.Consumo_Mes4 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes4)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes4));
                }
                if (item.Consumo_Mes5 != null)
                {
                    _dietaEncontrada.Consumo_Mes5 = _dietaEncontrada.Consumo_Mes5 != null ? _dietaEncontrada.Consumo_Mes5 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes5)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes5));
                }
                if (item.Consumo_Mes6 != null)
                {
                    _dietaEncontrada.Consumo_Mes6 = _dietaEncontrada.Consumo_Mes6 != null ? _dietaEncontrada.Consumo_Mes6 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes6)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes6));
                }
                if (item.Consumo_Mes7 != null)
                {
                    _dietaEncontrada.Consumo_Mes7 = _dietaEncontrada.Consumo_Mes7 != null ? _dietaEncontrada.Consumo_Mes7 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes7)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes7));
                }
                if (item.Consumo_Mes8 != null)
                {
                    _dietaEncontrada.Consumo_Mes8 = _dietaEncontrada.Consumo_Mes8 != null ? _dietaEncontrada.Consumo_Mes8 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes8)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes8));
                }
                if (item.Consumo_Mes9 != null)
                {
                    _dietaEncontrada.Consumo_Mes9 = _dietaEncontrada.Consumo_Mes9 != null ? _dietaEncontrada.Consumo_Mes9 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes9)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes9));
                }
                if (item.Consumo_Mes10 != null)
                {
                    _dietaEncontrada.Consumo_Mes10 = _dietaEncontrada.Consumo_Mes10 != null ? _dietaEncontrada.Consumo_Mes10 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes10)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes10));
                }
                if (item.Consumo_Mes11 != null)
                {
                    _dietaEncontrada.Consumo_Mes11 = _dietaEncontrada.Consumo_Mes11 != null ? _dietaEncontrada.Consumo_Mes11 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes11)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes11));
                }
                if (item.Consumo_Mes12 != null)
                {
                    _dietaEncontrada.Consumo_Mes12 = _dietaEncontrada.Consumo_Mes12 != null ? _dietaEncontrada.Consumo_Mes12 + CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes12)) : CalculaConsumo(NumerodeAnimais, (decimal)(item.Consumo_Mes12));
                }
            }
            return _dietaEncontrada;
        }

        /// <summary>
        /// Scales one stored monthly value by 30 and by the animal count. For example, 2.5 with 10
        /// animals gives 2.5*30*10 = 750. A count of 0 gives 0.
        /// </summary>
        private decimal CalculaConsumo(int NumerodeAnimais, decimal Consumo)
        {
            return Consumo * 30 * NumerodeAnimais;
        }
        /// <summary>
        /// Lists each product with a PASTAGEMPRODUTOPASTAGEMMANUAL entry for the inspection and
        /// year. DISTINCT keeps one row per product even when it has several entries. Only
        /// IDPRODUTO and DESCRICAO are selected.
        /// </summary>
        public List<Produto> GetListProdutoComPastagemManual(long IDVistoria, int Ano)
        {
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSql.SQL = @"SELECT DISTINCT P.IDPRODUTO,P.DESCRICAO FROM PASTAGEMPRODUTOPASTAGEMMANUAL PPPM
		                            INNER JOIN PASTAGEMPRODUTO AS PP ON PP.IDPASTAGEMPRODUTO = PPPM.IDPASTAGEMPRODUTO
		                            INNER JOIN PRODUTO P ON P.IDPRODUTO = PP.IDPRODUTO
		                            WHERE PP.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIA AND PPPM.ANO = @ANO";
                oSql.ParamByName["IDVISTORIA"] = IDVistoria;
                oSql.ParamByName["ANO"] = Ano;

                return oSql.Open<Produto>();
            }
        }

        /// <summary>
        /// Async form of GetListProdutoComPastagemManual, with the same SQL and parameters.
        /// </summary>
        public async Task<List<Produto>> GetListProdutoComPastagemManualAsync(long IDVistoria, int Ano)
        {
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSql.SQL = @"SELECT DISTINCT P.IDPRODUTO,P.DESCRICAO FROM PASTAGEMPRODUTOPASTAGEMMANUAL PPPM
		                            INNER JOIN PASTAGEMPRODUTO AS PP ON PP.IDPASTAGEMPRODUTO = PPPM.IDPASTAGEMPRODUTO
		                            INNER JOIN PRODUTO P ON P.IDPRODUTO = PP.IDPRODUTO
		                            WHERE PP.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIA AND PPPM.ANO = @ANO";

                oSql.ParamByName["IDVISTORIA"] = IDVistoria;
                oSql.ParamByName["ANO"] = Ano;
                return await oSql.OpenAsync<Produto>();
            }
        }

        /// <summary>
        /// Lists a diet's rows ordered by year. Only the key, ANO and the product description are
        /// selected, so the other properties of the entities are not filled by this query.
        /// </summary>
        public List<DietaPastagemManual> GetListDietaPastagemManualPorIdDieta(long IDDieta)
        {
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSql.SQL = @"
                            SELECT
                                DPP.IDDIETAPASTAGEMMANUAL  AS IDDIETAPASTAGEMMANUAL,
                                D.ANO AS ANO,
                                P.DESCRICAO AS PASTAGEMDESCRICAO
                                FROM DIETAPASTAGEMMANUAL DPP
                                INNER JOIN DIETAREBANHOLEITEIRO D ON D.IDDIETAREBANHOLEITEIRO = DPP.IDDIETA
                                INNER JOIN PRODUTO P ON P.IDPRODUTO = DPP.IDPRODUTO
                                WHERE D.IDDIETAREBANHOLEITEIRO = @IDDIETAREBANHOLEITEIRO ORDER BY D.ANO";
                oSql.ParamByName["IDDIETAREBANHOLEITEIRO"] = IDDieta;
                return oSql.Open<DietaPastagemManual>();
            }
        }


        /// <summary>
        /// Async form of GetListDietaPastagemManualPorIdDieta, with the same columns and ordering.
        /// </summary>
        public async Task<List<DietaPastagemManual>> GetListDietaPastagemManualPorIdDietaAsync(long IDDieta)
        {
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSql.SQL = @"SELECT
                                DPP.IDDIETAPASTAGEMMANUAL AS IDDIETAPASTAGEMMANUAL,
                                D.ANO AS ANO,
                                P.DESCRICAO AS PASTAGEMDESCRICAO
                                FROM DIETAPASTAGEMMANUAL DPP
                                INNER JOIN DIETAREBANHOLEITEIRO D ON D.IDDIETAREBANHOLEITEIRO = DPP.IDDIETA
                                INNER JOIN PRODUTO P ON P.IDPRODUTO = DPP.IDPRODUTO
                                WHERE D.IDDIETAREBANHOLEITEIRO = @IDDIETAREBANHOLEITEIRO  ORDER BY D.ANO";
                oSql.ParamByName["IDDIETAREBANHOLEITEIRO"] = IDDieta;
                return await oSql.OpenAsync<DietaPastagemManual>();
            }
        }

        /// <summary>
        /// Inserts or updates one row, depending on operacao, and returns true only when exactly
        /// one row was affected. The insert writes IdDietaPastagemManual explicitly, so the entity
        /// must already carry its key. The update finds the row by that key and changes only the
        /// twelve month columns.
        /// </summary>
        public bool Salvar(DietaPastagemManual _DietaPastagemManual, DCOperacao operacao = DCOperacao.odInsert)
        {
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                switch (operacao)
                {
                    case DCOperacao.odInsert:
                        oSql.SQL = @"INSERT
                                       INTO DIETAPASTAGEMMANUAL(
                                                                         IDDIETAPASTAGEMMANUAL,
                                                                         IDDIETA,
                                                                         IDPRODUTO,
                                                                         CONSUMO_MES1,
                                                                         CONSUMO_MES2,
                                                                         CONSUMO_MES3,
                                                                         CONSUMO_MES4,
                                                                         CONSUMO_MES5,
                                                                         CONSUMO_MES6,
                                                                         CONSUMO_MES7,
                                                                         CONSUMO_MES8,
                                                                         CONSUMO_MES9,
                                                                         CONSUMO_MES10,
                                                                         CONSUMO_MES11,
                                                                         CONSUMO_MES12)
                                                             VALUES(
                                                                    @IDDIETAPASTAGEMMANUAL,
                                                                    @IDDIETA,
                                                                    @IDPRODUTO,
                                                                    @CONSUMOMES1,
                                                                    @CONSUMOMES2,
                                                                    @CONSUMOMES3,
                                                                    @CONSUMOMES4,
                                                                    @CONSUMOMES5,
                                                                    @CONSUMOMES6,
                                                                    @CONSUMOMES7,
                                                                    @CONSUMOMES8,
                                                                    @CONSUMOMES9,
                                                                    @CONSUMOMES10,
                                                                    @CONSUMOMES11,
                                                                    @CONSUMOMES12)";
                        break;
                    case DCOperacao.odUpdate:
                        oSql.SQL = @"UPDATE DIETAPASTAGEMMANUAL 
                                                                        SET  CONSUMO_MES1 = @CONSUMOMES1 ,
                                                                             CONSUMO_MES2 = @CONSUMOMES2,
                                                                             CONSUMO_MES3 = @CONSUMOMES3,
                                                                             CONSUMO_MES4 = @CONSUMOMES4,
                                                                             CONSUMO_MES5 = @CONSUMOMES5,
                                                                             CONSUMO_MES6 = @CONSUMOMES6,
                                                                             CONSUMO_MES7 = @CONSUMOMES7,
                                                                             CONSUMO_MES8 = @CONSUMOMES8,
                                                                             CONSUMO_MES9 = @CONSUMOMES9,
                                                                             CONSUMO_MES10 = @CONSUMOMES10,
                                                                             CONSUMO_MES11 = @CONSUMOMES11,
                                                                             CONSUMO_MES12 = @CONSUMOMES12
                                                                        WHERE IDDIETAPASTAGEMMANUAL = @IDDIETAPASTAGEMMANUAL";
                        break;
                }
                // The parameters are bound after the statement has been chosen, so one set of
                // bindings serves both the insert and the update. Null month values are passed as
                // they are.
                oSql.ParamByName["IDDIETAPASTAGEMMANUAL"] = _DietaPastagemManual.IdDietaPastagemManual;
                oSql.ParamByName["IDDIETA"] = _DietaPastagemManual.IDDieta;
                oSql.ParamByName["IDPRODUTO"] = _DietaPastagemManual.IDProduto;
                oSql.ParamByName["CONSUMOMES1"] = _DietaPastagemManual.Consumo_Mes1;
                oSql.ParamByName["CONSUMOMES2"] = _DietaPastagemManual.Consumo_Mes2;
                oSql.ParamByName["CONSUMOMES3"] = _DietaPastagemManual.Consumo_Mes3;
                oSql.ParamByName["CONSUMOMES4"] = _DietaPastagemManual.Consumo_Mes4;
                oSql.ParamByName["CONSUMOMES5"] = _DietaPastagemManual.Consumo_Mes5;
                oSql.ParamByName["CONSUMOMES6"] = _DietaPastagemManual.Consumo_Mes6;
                oSql.ParamByName["CONSUMOMES7"] = _DietaPastagemManual.Consumo_Mes7;
                oSql.ParamByName["CONSUMOMES8"] = _DietaPastagemManual.Consumo_Mes8;
                oSql.ParamByName["CONSUMOMES9"] = _DietaPastagemManual.Consumo_Mes9;
                oSql.ParamByName["CONSUMOMES10"] = _DietaPastagemManual.Consumo_Mes10;
                oSql.ParamByName["CONSUMOMES11"] = _DietaPastagemManual.Consumo_Mes11;
                oSql.ParamByName["CONSUMOMES12"] = _DietaPastagemManual.Consumo_Mes12;
                // ExecSQL's affected-row count is compared with 1. Zero rows, for example an
                // update whose key matches nothing, returns false.
                return oSql.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Deletes through the base Remove. Any exception is caught and reported as false, so
        /// callers get no detail about the cause.
        /// </summary>
        public bool Excluir(long IdDietaPastagemManual)
        {
            try
            {
                Remove(IdDietaPastagemManual);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Selects every row for the inspection, product and year through the diet and dairy herd
        /// joins, then deletes each one by key. Results of the individual deletions are not
        /// checked, so the method gives no sign of partial failure.
        /// </summary>
        public void ExcluiPorIdVistoriaProdutoEAno(long IDVistoria, long IDProduto, int Ano)
        {
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSql.SQL = @"SELECT  DPP.*
	                         	FROM DIETAPASTAGEMMANUAL DPP
	                         	INNER JOIN DIETAREBANHOLEITEIRO DRL ON DRL.IDDIETAREBANHOLEITEIRO = DPP.IDDIETA
	                         	INNER JOIN REBANHOLEITEIRO RL ON RL.IDREBANHOLEITEIRO = DRL.IDREBANHOLEITEIRO
	                         	WHERE RL.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIA AND DPP.IDPRODUTO = @IDPRODUTO AND DRL.ANO = @ANO";
                oSql.ParamByName["IDVISTORIA"] = IDVistoria;
                oSql.ParamByName["IDPRODUTO"] = IDProduto;
                oSql.ParamByName["ANO"] = Ano;
                // Open has already returned the full list before the loop starts deleting. Each
                // Excluir runs as its own statement on the same TransactionDB.
                foreach (DietaPastagemManual item in oSql.Open<DietaPastagemManual>())
                {
                    Excluir(item.IdDietaPastagemManual);
                }
            }
        }

        /// <summary>
        /// Same select-then-delete pattern as ExcluiPorIdVistoriaProdutoEAno, over every row of the
        /// inspection regardless of product or year.
        /// </summary>
        public void ExcluiPorIdVistoria(long IDVistoria)
        {
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSql.SQL = @"SELECT  DPP.*
	                         	FROM DIETAPASTAGEMMANUAL DPP
	                         	INNER JOIN DIETAREBANHOLEITEIRO DRL ON DRL.IDDIETAREBANHOLEITEIRO = DPP.IDDIETA
	                         	INNER JOIN REBANHOLEITEIRO RL ON RL.IDREBANHOLEITEIRO = DRL.IDREBANHOLEITEIRO
	                         	WHERE RL.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIA ";
                oSql.ParamByName["IDVISTORIA"] = IDVistoria;
                foreach (DietaPastagemManual item in oSql.Open<DietaPastagemManual>())
                {
                    Excluir(item.IdDietaPastagemManual);
                }
            }
        }

        /// <summary>
        /// Reports whether the diet already has a row for this product in the given year. Any
        /// number of matches above zero gives true.
        /// </summary>
        public bool PossuiPastagemManualDietaMesmoAno(long IDDieta, long IDProduto, int Ano)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT DPP.IDDIETAPASTAGEMMANUAL FROM DIETAPASTAGEMMANUAL DPP
                                         INNER JOIN DIETAREBANHOLEITEIRO D ON D.IDDIETAREBANHOLEITEIRO = DPP.IDDIETA
                                        WHERE DPP.IDDIETA = @IDDIETA AND DPP.IDPRODUTO = @IDPRODUTO AND D.ANO = @ANO";
                oSQL.ParamByName["IDDIETA"] = IDDieta;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["ANO"] = Ano;
                return oSQL.Open<DietaPastagemManual>().Count > 0;
            }
        }

        /// <summary>
        /// Returns the first PASTAGEMPRODUTO of the inspection and product that has at least one
        /// PASTAGEMPRODUTOPASTAGEMMANUAL entry, because of the INNER JOIN. When nothing matches, an
        /// empty Pastagemproduto is returned instead of null, so callers must check its fields
        /// rather than test for null.
        /// </summary>
        public Pastagemproduto GetPastagemProdutoPorIdVistoria(long IdVistoria, long IdProduto)
        {
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSql.SQL = @"SELECT P.*FROM PASTAGEMPRODUTO P
                            INNER JOIN PASTAGEMPRODUTOPASTAGEMMANUAL PM ON PM.IDPASTAGEMPRODUTO = P.IDPASTAGEMPRODUTO
                            WHERE P.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIAREBANHOLEITEIRO AND P.IDPRODUTO = @IDPRODUTO";
                oSql.ParamByName["IDVISTORIAREBANHOLEITEIRO"] = IdVistoria;
                oSql.ParamByName["IDPRODUTO"] = IdProduto;
                Pastagemproduto _PastagemProduto = oSql.Open<Pastagemproduto>().FirstOrDefault();
                return _PastagemProduto == null ? new Pastagemproduto() : _PastagemProduto;
            }
        }
    
        /// <summary>
        /// The nutritional composition (dry matter, crude protein, total digestible nutrients)
        /// of the products given, one row a product that has one.
        /// </summary>
        public async Task<List<ResumoPastagemDieta>> GetComposicaoProdutosAsync(List<long> IDsProduto)
        {
            // An empty list would produce "IN ()", which is not valid SQL. Returning an empty list
            // here also spares the database round trip.
            if (IDsProduto == null || IDsProduto.Count == 0)
                return new List<ResumoPastagemDieta>();
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // One named placeholder per id. For example, ids [7, 9] give "@IDPRODUTO0,
                // @IDPRODUTO1", bound below by the same index.
                var Parametros = IDsProduto.Select((id, i) => "@IDPRODUTO" + i).ToList();
                oSql.SQL = @"SELECT IDPRODUTO AS IDPRODUTO,
                                    MATERIASECA AS MATERIASECA,
                                    PROTEINABRUTA AS PROTEINABRUTA,
                                    NUTDIGTOTAIS AS NUTRIENTESDIGESTIVEISTOTAIS
                               FROM COMPOSICAOPRODUTO
                              WHERE IDPRODUTO IN (" + string.Join(", ", Parametros) + ")";
                // Binds each id under the index used to build its placeholder, so the list order
                // ties each name to its value.
                for (int i = 0; i < IDsProduto.Count; i++)
                    oSql.ParamByName["IDPRODUTO" + i] = IDsProduto[i];
                // NUTDIGTOTAIS is aliased to NUTRIENTESDIGESTIVEISTOTAIS so the column maps onto
                // that name in ResumoPastagemDieta.
                return await oSql.OpenAsync<ResumoPastagemDieta>();
            }
        }
    }
}
