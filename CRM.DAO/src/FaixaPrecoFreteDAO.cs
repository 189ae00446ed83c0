/*
 * Reads FAIXAPRECOFRETE rows that belong to a TABELAPRECOFRETE, with each lookup keyed
 * differently: delivery city and branch, registrant with optional currency and table, origin and
 * destination city with vehicle type, a distance or final value, origin and destination UF with
 * capacity, or a text search over joined descriptions. Each public method opens a new ISQLQuery on
 * the DAO's TransactionDB. A private Prepara... helper, or the method itself, writes the SQL and
 * fills ParamByName, and the query is then opened as a list or as a single first-or-default
 * entity. Sync and async pairs share one helper, so both run the same SQL. Validity checks compare
 * CURRENT_DATE with start dates, and COALESCE turns a null end date into an open-ended range.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Collections.Generic;

namespace CRM.DAO.dao {
    /// <summary>
    /// Holds no fields of its own; TransactionDB, Contexto and GetStringPersistableAttributes come
    /// from AbstractDAO, so every call builds its query from scratch.
    /// </summary>
    public class FaixaPrecoFreteDAO: AbstractDAO<FaixaPrecoFrete> {

        /// <summary>
        /// Both arguments default to null and go to the base constructor unchanged; what a null
        /// transaction or controller means is decided there.
        /// </summary>
        public FaixaPrecoFreteDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null): base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns the first band that matches table, delivery city and delivery branch exactly, or
        /// the default when none match; the SQL has no ORDER BY, so if several bands match, which
        /// one comes first is up to the database.
        /// </summary>
        public FaixaPrecoFrete GetByIDTabelaPrecoFreteIDCidadeIDFilial(long IDTabelaPrecoFrete, long IDCidadeEntrega, long IDFilialEntrega) {
            // The using block disposes the query once the row is read, so the helper must finish
            // setting SQL and parameters before OpenFirstOrDefault runs.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true)) {
                 PreparaSQLQueryForGetByIDTabelaPrecoFreteIDCidadeIDFilial(IDTabelaPrecoFrete, IDCidadeEntrega, IDFilialEntrega, oSQL);

                return oSQL.OpenFirstOrDefault<FaixaPrecoFrete>();
            }
        }


        /// <summary>
        /// Lists the bands of one table whose own validity window contains today. The column list
        /// comes from GetStringPersistableAttributes() without an alias, and FAIXAPRECOFRETE is
        /// left unaliased in FROM.
        /// </summary>
        public List<FaixaPrecoFrete> GetByIDTabelaPrecoFrete(long IDTabelaPrecoFrete, int Limit = 0) {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true )) {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM
	                                FAIXAPRECOFRETE
                                INNER JOIN TABELAPRECOFRETE TPF on TPF.IDTABELAPRECOFRETE = FAIXAPRECOFRETE.IDTABELAPRECOFRETE
	                                AND CURRENT_DATE BETWEEN DATE(FAIXAPRECOFRETE.DATAINICIOVIGENCIA) AND COALESCE(DATE(FAIXAPRECOFRETE.DATAFIMVIGENCIA), CURRENT_DATE )
                                WHERE
	                                TPF.IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE";
                // Limit is an int formatted into the text: Limit = 10 appends " LIMIT 10" after
                // the WHERE clause, while 0 or a negative value appends nothing and returns every
                // match.
                if(Limit > 0) {
                    oSQL.SQL += string.Format(" LIMIT {0}", Limit);
                    }
                // The parameter is bound after the SQL text is final, because appending LIMIT
                // reassigns oSQL.SQL.
                oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
                return oSQL.Open<FaixaPrecoFrete>();
            }
        }

        /// <summary>
        /// Async twin of GetByIDTabelaPrecoFreteIDCidadeIDFilial; it uses the same helper, so both
        /// return the same row for the same keys.
        /// </summary>
        public async Task<FaixaPrecoFrete> GetByIDTabelaPrecoFreteIDCidadeIDFilialAsync(long IDTabelaPrecoFrete, long IDCidadeEntrega, long IDFilialEntrega) {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true)) {
                PreparaSQLQueryForGetByIDTabelaPrecoFreteIDCidadeIDFilial(IDTabelaPrecoFrete, IDCidadeEntrega, IDFilialEntrega, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<FaixaPrecoFrete>();
            }
        }

        /// <summary>
        /// Selects an explicit list of twelve band columns rather than
        /// GetStringPersistableAttributes. Validity is tested on the band's own dates inside the
        /// join: a band with a null DATAFIMVIGENCIA counts as valid from its start day on, because
        /// COALESCE replaces the end with today.
        /// </summary>
        void PreparaSQLQueryForGetByIDTabelaPrecoFreteIDCidadeIDFilial(long IDTabelaPrecoFrete, long IDCidadeEntrega, long IDFilialEntrega, ISQLQuery oSQL) {
            oSQL.SQL = @"SELECT
	                                FPF.IDFAIXAPRECOFRETE,
	                                FPF.DATAINICIOVIGENCIA,
	                                FPF.DATAFIMVIGENCIA,
	                                FPF.DATACADASTRO,
	                                FPF.PRECO,
	                                FPF.VALORFINAL,
	                                FPF.IDTABELAPRECOFRETE,
	                                FPF.PRECOFRETECARGA,
	                                FPF.IDFILIALENTREGA,
	                                FPF.IDCIDADEENTREGA,
	                                FPF.IDLOCALENTREGA,
                                    FPF.IDREGISTRANTE
                                FROM
	                                FAIXAPRECOFRETE FPF
                                INNER JOIN TABELAPRECOFRETE TPF on TPF.IDTABELAPRECOFRETE = FPF.IDTABELAPRECOFRETE
	                                AND CURRENT_DATE BETWEEN DATE(FPF.DATAINICIOVIGENCIA) AND COALESCE(DATE(FPF.DATAFIMVIGENCIA), CURRENT_DATE )
                                WHERE
	                                TPF.IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE
	                                AND FPF.IDCIDADEENTREGA = @IDCIDADEENTREGA
	                                AND FPF.IDFILIALENTREGA = @IDFILIALENTREGA";
            oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
            oSQL.ParamByName["IDCIDADEENTREGA"] = IDCidadeEntrega;
            oSQL.ParamByName["IDFILIALENTREGA"] = IDFilialEntrega;
        }

        /// <summary>
        /// Finds a band for an origin and destination city inside one table. It accepts bands tied
        /// to the given vehicle type as well as bands with no vehicle type, and with no ORDER BY
        /// either kind may be the first row returned.
        /// </summary>
        public async Task<FaixaPrecoFrete> GetByIDTipoVeiculoIDCidadeDestinoIDCidadeOrigemAsync(long? IDTipoVeiculo, long IDTabelaPrecoFrete, long? IDCidadeDestino, long? IDCidadeOrigem) {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true)) {
                PreparaSQLQueryForGetByIDTipoVeiculoIDCidadeDestinoIDCidadeOrigem(IDTipoVeiculo, IDTabelaPrecoFrete, IDCidadeDestino, IDCidadeOrigem, oSQL);

                return await oSQL.OpenFirstOrDefaultAsync<FaixaPrecoFrete>();
            }
        }

        /// <summary>
        /// Checks validity twice: the table's dates in the join condition and the band's own dates
        /// in WHERE, so an expired table hides even bands that are still valid.
        /// </summary>
        void PreparaSQLQueryForGetByIDTipoVeiculoIDCidadeDestinoIDCidadeOrigem(long? IDTipoVeiculo, long IDTabelaPrecoFrete, long? IDCidadeDestino, long? IDCidadeOrigem, ISQLQuery oSQL) {
            oSQL.SQL = @"SELECT 
                                " + GetStringPersistableAttributes("FPF") + @" 
                            FROM
                                FAIXAPRECOFRETE FPF
                            INNER JOIN TABELAPRECOFRETE TPF ON TPF.IDTABELAPRECOFRETE = FPF.IDTABELAPRECOFRETE
	                            AND CURRENT_DATE BETWEEN DATE(TPF.DATAINICIOVIGENCIA) AND COALESCE(DATE(TPF.DATAFIMVIGENCIA), CURRENT_DATE)
                            WHERE (FPF.IDTIPOVEICULO = @IDTIPOVEICULO OR FPF.IDTIPOVEICULO IS NULL)
                                AND TPF.IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE
                                AND FPF.IDCIDADEDESTINO = @IDCIDADEDESTINO
                                AND FPF.IDCIDADEORIGEM = @IDCIDADEORIGEM
                                AND CURRENT_DATE BETWEEN DATE(FPF.DATAINICIOVIGENCIA) AND COALESCE(DATE(FPF.DATAFIMVIGENCIA), CURRENT_DATE)";
           oSQL.ParamByName["IDTIPOVEICULO"] = IDTipoVeiculo;
           oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
           oSQL.ParamByName["IDCIDADEDESTINO"] = IDCidadeDestino;
           oSQL.ParamByName["IDCIDADEORIGEM"] = IDCidadeOrigem;
        }

        /// <summary>
        /// Sync lookup by delivery city and registrant with no currency or table filter; it is the
        /// same as the async form called with both optional arguments null.
        /// </summary>
        public FaixaPrecoFrete GetByIDCidadeIDRegistrante(long IDCidadeEntrega, long IDRegistrante) {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true)) {

                PreparaSQLQueryForGetByIDCidadeIDRegistrante(IDCidadeEntrega, IDRegistrante, oSQL);

                return oSQL.OpenFirstOrDefault<FaixaPrecoFrete>();
            }
        }
        /// <summary>
        /// Adds an optional currency filter on the price table; a null IDPVMoeda leaves the query
        /// identical to the sync version.
        /// </summary>
        public async Task<FaixaPrecoFrete> GetByIDCidadeIDRegistranteAsync(long IDCidadeEntrega, long IDRegistrante, long? IDPVMoeda = null) {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true)) {
                PreparaSQLQueryForGetByIDCidadeIDRegistrante(IDCidadeEntrega, IDRegistrante, oSQL, IDPVMoeda);

                return await oSQL.OpenFirstOrDefaultAsync<FaixaPrecoFrete>();
            }
        }

        /// <summary>
        /// Also narrows to one price table when IDTabelaPrecoFrete has a value other than -1; null
        /// or -1 searches across all tables that pass the other filters.
        /// </summary>
        public async Task<FaixaPrecoFrete> GetByIDCidadeIDRegistranteIDTabelaPrecoFreteAsync(long IDCidadeEntrega, long IDRegistrante, long? IDPVMoeda = null, long? IDTabelaPrecoFrete = null) {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true)) {
                PreparaSQLQueryForGetByIDCidadeIDRegistrante(IDCidadeEntrega, IDRegistrante, oSQL, IDPVMoeda, IDTabelaPrecoFrete);

                return await oSQL.OpenFirstOrDefaultAsync<FaixaPrecoFrete>();
            }
        }

        /// <summary>
        /// Returns the band with the smallest VALORFINAL that is at least Distancia. For example,
        /// with bands at 100, 200 and 300, Distancia 150 picks the 200 band; Distancia 350 matches
        /// nothing and returns the default.
        /// </summary>
        public async Task<FaixaPrecoFrete> GetByDistanciaAsync(long IDTabelaPrecoFrete, decimal Distancia) {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true)) {
                PreparaSQLQueryForGetByDistancia(IDTabelaPrecoFrete, Distancia, oSQL);

                return await oSQL.OpenFirstOrDefaultAsync<FaixaPrecoFrete>();
            }
        }

        /// <summary>
        /// The UF identifiers and Capacidade are passed as decimal and bound as parameters
        /// unchanged; the helper picks the smallest vehicle whose scaled capacity covers
        /// Capacidade.
        /// </summary>
        public async Task<FaixaPrecoFrete> GetByDistanciaFreteKMPorUFOrigemAUFDestinoAsync(long IDTabelaPrecoFrete, decimal IDUnidadeFederativaOrigem, decimal IDUnidadeFederativaDestino, decimal Capacidade) {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true)) {
                PreparaSQLQueryForGetByFreteKMPorUFOrigemAUFDestino(IDTabelaPrecoFrete, IDUnidadeFederativaOrigem,
                    IDUnidadeFederativaDestino, Capacidade, oSQL);

                return await oSQL.OpenFirstOrDefaultAsync<FaixaPrecoFrete>();
            }
        }

        /// <summary>
        /// Builds the base query: table validity goes in the join, and band validity, city and
        /// registrant go in WHERE. The optional filters are appended afterwards, each starting with
        /// AND, so they depend on the WHERE clause already holding conditions.
        /// </summary>
        void PreparaSQLQueryForGetByIDCidadeIDRegistrante(long IDCidadeEntrega, long IDRegistrante, ISQLQuery oSQL, long? IDPVMoeda = null, long? IDTabelaPrecoFrete = null) {
            oSQL.SQL = @"SELECT
	                                FPF.IDFAIXAPRECOFRETE,
	                                FPF.DATAINICIOVIGENCIA,
	                                FPF.DATAFIMVIGENCIA,
	                                FPF.DATACADASTRO,
	                                FPF.PRECO,
	                                FPF.VALORFINAL,
	                                FPF.IDTABELAPRECOFRETE,
	                                FPF.PRECOFRETECARGA,
	                                FPF.IDFILIALENTREGA,
	                                FPF.IDCIDADEENTREGA,
	                                FPF.IDLOCALENTREGA,
                                    FPF.IDREGISTRANTE
                                FROM
	                                FAIXAPRECOFRETE FPF
                                INNER JOIN TABELAPRECOFRETE TPF on TPF.IDTABELAPRECOFRETE = FPF.IDTABELAPRECOFRETE
	                                AND CURRENT_DATE BETWEEN DATE(TPF.DATAINICIOVIGENCIA) AND COALESCE(DATE(TPF.DATAFIMVIGENCIA), CURRENT_DATE )
                                WHERE	                                
	                                FPF.IDCIDADEENTREGA = @IDCIDADEENTREGA
	                                AND FPF.IDREGISTRANTE = @IDREGISTRANTE
	                                AND CURRENT_DATE BETWEEN DATE(FPF.DATAINICIOVIGENCIA) AND COALESCE(DATE(FPF.DATAFIMVIGENCIA), CURRENT_DATE )";
            // -1 acts like null here. For example, IDTabelaPrecoFrete = -1 adds no table clause
            // and binds no IDTABELAPRECOFRETE parameter, so bands from any valid table of that
            // city and registrant can match.
            if (IDTabelaPrecoFrete.HasValue && IDTabelaPrecoFrete != -1) {
                oSQL.SQL += @" AND FPF.IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE";
                oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete.Value;
            }
            // The currency filter applies to TPF, the price table, not to the band row.
            if (IDPVMoeda.HasValue) {
                oSQL.SQL += " AND TPF.IDPVMOEDA = @IDPVMOEDA";
                oSQL.ParamByName["IDPVMOEDA"] = IDPVMoeda.Value;
            }
            // City and registrant are bound last, after the optional clauses; binding order does
            // not matter, since parameters are looked up by name.
            oSQL.ParamByName["IDCIDADEENTREGA"] = IDCidadeEntrega;
            oSQL.ParamByName["IDREGISTRANTE"] = IDRegistrante;
        }

        /// <summary>
        /// Uses an INNER JOIN on TIPOVEICULO, so bands without a vehicle type never match.
        /// TV.CAPACIDADE is multiplied by 1000 before it is compared with Capacidade, and the
        /// smallest vehicle that qualifies wins. Example: capacities 10 and 25 with Capacidade
        /// 12000 give 10000 &lt; 12000 (rejected) and 25000 (accepted), so the band for the
        /// capacity-25 vehicle is returned. Only the band's dates are checked, not the table's.
        /// </summary>
        void PreparaSQLQueryForGetByFreteKMPorUFOrigemAUFDestino(long IDTabelaPrecoFrete, decimal IDUnidadeFederativaOrigem, decimal IDUnidadeFederativaDestino, decimal Capacidade, ISQLQuery oSQL) {
            oSQL.SQL = @"SELECT
	                                FPF.IDFAIXAPRECOFRETE,
	                                FPF.DATAINICIOVIGENCIA,
	                                FPF.DATAFIMVIGENCIA,
	                                FPF.DATACADASTRO,
	                                FPF.PRECO,
	                                FPF.VALORFINAL,
	                                FPF.IDTABELAPRECOFRETE,
	                                FPF.PRECOFRETECARGA,
	                                FPF.IDFILIALENTREGA,
	                                FPF.IDCIDADEENTREGA,
	                                FPF.IDLOCALENTREGA,    
                                    FPF.IDREGISTRANTE,
                                    FPF.VALORKM,
                                    TV.IDTIPOVEICULO,
                                    TV.CAPACIDADE
                                    FROM
	                                FAIXAPRECOFRETE FPF
                                INNER JOIN TABELAPRECOFRETE TPF on TPF.IDTABELAPRECOFRETE = FPF.IDTABELAPRECOFRETE
	                                AND CURRENT_DATE BETWEEN DATE(FPF.DATAINICIOVIGENCIA) AND COALESCE(DATE(FPF.DATAFIMVIGENCIA), CURRENT_DATE )
	                        INNER JOIN TIPOVEICULO TV ON (TV.IDTIPOVEICULO = FPF.IDTIPOVEICULO) 
                                WHERE
                                   FPF.IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE AND
                                   FPF.IDUNIDADEFEDERATIVAORIGEM = @IDUNIDADEFEDERATIVAORIGEM AND
                                   FPF.IDUNIDADEFEDERATIVADESTINO = @IDUNIDADEFEDERATIVADESTINO AND
                                   (TV.CAPACIDADE * 1000) >= @CAPACIDADE ORDER BY TV.CAPACIDADE ASC LIMIT 1";
            oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
            oSQL.ParamByName["IDUNIDADEFEDERATIVAORIGEM"] = IDUnidadeFederativaOrigem;
            oSQL.ParamByName["IDUNIDADEFEDERATIVADESTINO"] = IDUnidadeFederativaDestino;
            oSQL.ParamByName["CAPACIDADE"] = Capacidade;
        }

        void PreparaSQLQueryForGetByDistancia(long IDTabelaPrecoFrete, decimal Distancia, ISQLQuery oSQL) {
            oSQL.SQL = @"SELECT
	                                FPF.IDFAIXAPRECOFRETE,
	                                FPF.DATAINICIOVIGENCIA,
	                                FPF.DATAFIMVIGENCIA,
	                                FPF.DATACADASTRO,
	                                FPF.PRECO,
	                                FPF.VALORFINAL,
	                                FPF.IDTABELAPRECOFRETE,
	                                FPF.PRECOFRETECARGA,
	                                FPF.IDFILIALENTREGA,
	                                FPF.IDCIDADEENTREGA,
	                                FPF.IDLOCALENTREGA,
                                    FPF.IDREGISTRANTE
                                FROM
	                                FAIXAPRECOFRETE FPF
                                INNER JOIN TABELAPRECOFRETE TPF on TPF.IDTABELAPRECOFRETE = FPF.IDTABELAPRECOFRETE
	                                AND CURRENT_DATE BETWEEN DATE(FPF.DATAINICIOVIGENCIA) AND COALESCE(DATE(FPF.DATAFIMVIGENCIA), CURRENT_DATE )
                                WHERE
                                    FPF.IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE AND
	                                FPF.VALORFINAL >= @VALORFINAL ORDER BY FPF.VALORFINAL ASC LIMIT 1";
            oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
            oSQL.ParamByName["VALORFINAL"] = Distancia;
        }

        /// <summary>
        /// Returns the band with the smallest DISTANCIAIDAVOLTA that is at least Distancia, for the
        /// given vehicle type or for bands with no type. Example: bands at 50, 120 and 200 with
        /// Distancia 100 pick 120. When a typed band and an untyped band share the same distance,
        /// the ORDER BY does not decide between them.
        /// </summary>
        public async Task<FaixaPrecoFrete> GetByIDTipoVeiculoDistanciaAsync(long? IDTipoVeiculo, long IDTabelaPrecoFrete, decimal Distancia) {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true)) {
                oSQL.SQL = @"SELECT 
                                " + GetStringPersistableAttributes("FPF") + @" 
                            FROM
                                FAIXAPRECOFRETE FPF
                            INNER JOIN TABELAPRECOFRETE TPF ON TPF.IDTABELAPRECOFRETE = FPF.IDTABELAPRECOFRETE
	                            AND CURRENT_DATE BETWEEN DATE(TPF.DATAINICIOVIGENCIA) AND COALESCE(DATE(TPF.DATAFIMVIGENCIA), CURRENT_DATE)
                            WHERE (FPF.IDTIPOVEICULO = @IDTIPOVEICULO OR FPF.IDTIPOVEICULO IS NULL)
                                AND TPF.IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE
                                AND FPF.DISTANCIAIDAVOLTA >= @DISTANCIA 
                                AND CURRENT_DATE BETWEEN DATE(FPF.DATAINICIOVIGENCIA) AND COALESCE(DATE(FPF.DATAFIMVIGENCIA), CURRENT_DATE)
                                ORDER BY FPF.DISTANCIAIDAVOLTA ASC";
                oSQL.ParamByName["IDTIPOVEICULO"] = IDTipoVeiculo;
                oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
                oSQL.ParamByName["DISTANCIA"] = Distancia;
                return await oSQL.OpenFirstOrDefaultAsync<FaixaPrecoFrete>();
            }
        }

        /// <summary>
        /// Sync text search; returns at most 50 bands of the table whose related descriptions
        /// contain the search text.
        /// </summary>
        public List<FaixaPrecoFrete> BuscarItensPelasDescricoes(long IDTabelaPrecoFrete, string pesquisa) {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true)) {

                PreparaSQLQUeryForBuscarItensPelasDescricoes(IDTabelaPrecoFrete, pesquisa, oSQL);

                return oSQL.Open<FaixaPrecoFrete>();
            }
        }

        /// <summary>
        /// Async twin of BuscarItensPelasDescricoes; it runs the same SQL through OpenAsync.
        /// </summary>
        public async Task<List<FaixaPrecoFrete>> BuscarItensPelasDescricoesAsync(long IDTabelaPrecoFrete, string pesquisa) {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true)) {
                PreparaSQLQUeryForBuscarItensPelasDescricoes(IDTabelaPrecoFrete, pesquisa, oSQL);
                return await oSQL.OpenAsync<FaixaPrecoFrete>();
            }
        }

        /// <summary>
        /// Every related table is joined with LEFT JOIN, so a band missing some references can
        /// still match on any description that does exist. ILIKE makes the match case-insensitive.
        /// LOCALFILIAL is reached through FILIALENTREGA.IDLOCAL, and there is no ORDER BY before
        /// LIMIT 50, so which 50 rows are returned is not fixed.
        /// </summary>
        private void PreparaSQLQUeryForBuscarItensPelasDescricoes(long IDTabelaPrecoFrete, string pesquisa, ISQLQuery oSQL) {
            oSQL.SQL = @"SELECT 
                                " + GetStringPersistableAttributes() + @" 
                            FROM
                                FAIXAPRECOFRETE  
                            LEFT JOIN FILIAL FILIALENTREGA ON
	                            FILIALENTREGA.IDFILIAL = FAIXAPRECOFRETE.IDFILIALENTREGA
                            LEFT JOIN CIDADE CIDADEENTREGA ON
	                            CIDADEENTREGA.IDCIDADE = FAIXAPRECOFRETE.IDCIDADEENTREGA
                            LEFT JOIN LOCAL LOCALENTREGA ON
	                            LOCALENTREGA.IDLOCAL = FAIXAPRECOFRETE.IDLOCALENTREGA
                            LEFT JOIN REGISTRANTE REGISTRANTE ON
	                            REGISTRANTE.IDREGISTRANTE = FAIXAPRECOFRETE.IDREGISTRANTE
                            LEFT JOIN TIPOVEICULO TIPOVEICULO ON
	                            TIPOVEICULO.IDTIPOVEICULO = FAIXAPRECOFRETE.IDTIPOVEICULO
                            LEFT JOIN UNIDADEFEDERATIVA UFDESTINO ON
	                            UFDESTINO.IDUNIDADEFEDERATIVA = FAIXAPRECOFRETE.IDUNIDADEFEDERATIVADESTINO
                            LEFT JOIN UNIDADEFEDERATIVA UFORIGEM ON
	                            UFORIGEM.IDUNIDADEFEDERATIVA = FAIXAPRECOFRETE.IDUNIDADEFEDERATIVAORIGEM
                            LEFT JOIN CIDADE CIDADEORIGEM ON
	                            CIDADEORIGEM.IDCIDADE = FAIXAPRECOFRETE.IDCIDADEORIGEM
                            LEFT JOIN CIDADE CIDADEDESTINO ON
	                            CIDADEDESTINO.IDCIDADE = FAIXAPRECOFRETE.IDCIDADEDESTINO
                            LEFT JOIN LOCAL LOCALFILIAL ON
	                            LOCALFILIAL.IDLOCAL = FILIALENTREGA.IDLOCAL
                            WHERE 
	                            (
	                            LOCALFILIAL.DESCRICAO ILIKE @PESQUISA
		                            OR CIDADEENTREGA.DESCRICAO ILIKE @PESQUISA
		                            OR LOCALENTREGA.DESCRICAO ILIKE @PESQUISA
		                            OR TIPOVEICULO.DESCRICAO ILIKE @PESQUISA
		                            OR UFDESTINO.DESCRICAO ILIKE @PESQUISA
		                            OR UFORIGEM.DESCRICAO ILIKE @PESQUISA
		                            OR CIDADEORIGEM.DESCRICAO ILIKE @PESQUISA
		                            OR CIDADEDESTINO.DESCRICAO ILIKE @PESQUISA
	                            )
                                AND FAIXAPRECOFRETE.IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE
                            LIMIT 50";
            // The text is wrapped in % so it matches anywhere inside a description: "abc" becomes
            // "%abc%". Any % or _ the user types also acts as a wildcard, and a null or empty
            // pesquisa becomes "%%", which matches every non-null description.
            oSQL.ParamByName["PESQUISA"] = "%" + pesquisa + "%";
            oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
        }

    }
} // Final do Namespace
