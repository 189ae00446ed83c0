/*
 * Data access for freight price tables (TABELAPRECOFRETE): lookup by ID, lists of tables that are
 * current on a reference date, links to price tables and conditions, delete checks and a
 * description uniqueness test. Almost every query is built on a fresh ISQLQuery from Contexto.Util
 * bound to the DAO's TransactionDB, gets named parameters, and is mapped to entities by Open or
 * OpenAsync. Reference dates and the business group come from Contexto.Instance, so results depend
 * on that shared context. A table counts as current when the reference date falls between its
 * start and end dates, and a null end date is treated as open-ended. Sync and async variants of
 * the same query share the SQL built by PreparaSQLGetVigentesByTabelaPreco so that they stay
 * alike.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class TabelaPrecoFreteDAO : AbstractDAO<TabelaPrecoFrete>
    {
        public TabelaPrecoFreteDAO(ITransactionDB TransactionDB, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Delegates to the base class generic lookup by primary key.
        /// </summary>
        public TabelaPrecoFrete Get(long IDTabelaPrecoFrete)
        {
            return GetGeneric(IDTabelaPrecoFrete);
        }

        public async Task<TabelaPrecoFrete> GetAsync(long IDTabelaPrecoFrete)
        {
            return await GetGenericAsync(IDTabelaPrecoFrete);
        }

        /// <summary>
        /// Current tables of one freight type in the context's business group. DATE() trims both
        /// sides to the day, and COALESCE replaces a null end with the reference date, so a table
        /// with a start date and no end matches every day from its start onward.
        /// </summary>
        public async Task<List<TabelaPrecoFrete>> GetVigentesByTipoFreteAsync(TabelaPrecoTipoFrete TabelaPrecoTipoFrete)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false);

            oSQL.SQL = $@"SELECT
	                            {GetSQLSelectTodosOsCamposTabelaPVPedidoItem("TBFRETE")}
                                FROM
	                                TABELAPRECOFRETE TBFRETE
                                WHERE
	                                DATE(@DATAREFERENCIA) BETWEEN DATE(TBFRETE.DATAINICIOVIGENCIA) AND DATE(COALESCE(TBFRETE.DATAFIMVIGENCIA, @DATAREFERENCIA))
	                                AND TBFRETE.TIPOFRETE = @TIPOFRETE
	                                AND TBFRETE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

            // The enum is sent as its integer value, matching how TIPOFRETE is stored.
            oSQL.ParamByName["TIPOFRETE"] = (int)TabelaPrecoTipoFrete;
            oSQL.ParamByName["DATAREFERENCIA"] = Contexto.Instance.DataHoraAtual.Date;
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

            return await oSQL.OpenAsync<TabelaPrecoFrete>();
        }

        /// <summary>
        /// Same date and group filter as GetVigentesByTipoFreteAsync, without the freight type, and
        /// with the column list from GetStringPersistableAttributes instead of the fixed list
        /// below.
        /// </summary>
        public async Task<List<TabelaPrecoFrete>> GetVigentesAsync()
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false);

            oSQL.SQL = $@"SELECT
	                            {GetStringPersistableAttributes("TBFRETE")}
                                FROM
	                                TABELAPRECOFRETE TBFRETE
                                WHERE
	                                DATE(@DATAREFERENCIA) BETWEEN DATE(TBFRETE.DATAINICIOVIGENCIA) AND DATE(COALESCE(TBFRETE.DATAFIMVIGENCIA, @DATAREFERENCIA))
	                                AND TBFRETE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

            oSQL.ParamByName["DATAREFERENCIA"] = Contexto.Instance.DataHoraAtual.Date;
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

            return await oSQL.OpenAsync<TabelaPrecoFrete>();
        }

        /// <summary>
        /// Closes a table by setting its end date to the local machine clock (DateTime.Now).
        /// Returns true only when the UPDATE affects exactly one row, so an unknown ID gives false.
        /// </summary>
        public bool AtribuirDataFimVigencia(long IDTabelaPrecoFrete)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false);

            oSQL.SQL = @"UPDATE TABELAPRECOFRETE
                                SET DATAFIMVIGENCIA = @DATAFIMVIGENCIA
                              WHERE IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE";

            oSQL.ParamByName["DATAFIMVIGENCIA"] = DateTime.Now;
            oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
            return oSQL.ExecSQL() == 1;
        }

        /// <summary>
        /// All tables of the context's business group, each with a computed VIGENTE flag from the
        /// database's CURRENT_DATE; a null start or end is replaced by CURRENT_DATE, so missing
        /// bounds count as satisfied.
        /// </summary>
        public List<TabelaPrecoFrete> GetTabelaPrecoFretes()
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false);

            oSQL.SQL = $@"SELECT
                                 CURRENT_DATE BETWEEN COALESCE(TBFRETE.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(TBFRETE.DATAFIMVIGENCIA, CURRENT_DATE) VIGENTE,
	                            {GetSQLSelectTodosOsCamposTabelaPVPedidoItem("TBFRETE")}
                                FROM
	                                TABELAPRECOFRETE TBFRETE
                                WHERE (IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE OR @IDTABELAPRECOFRETE= -1)
                                    AND IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

            oSQL.ParamByName["DATAREFERENCIA"] = Contexto.Instance.DataHoraAtual.Date;
            // -1 makes the "OR @IDTABELAPRECOFRETE = -1" branch true, so the ID filter is switched
            // off and every row of the group is returned.
            oSQL.ParamByName["IDTABELAPRECOFRETE"] = -1;
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

            return oSQL.Open<TabelaPrecoFrete>();
        }

        /// <summary>
        /// Runs two queries on the same ISQLQuery and concatenates the results. The first gets
        /// current tables with a direct row in PVTABELAPRECOTABELAFRETE. The second gets current
        /// tables with a row in PVTABELAPRECOCONDICAOTABELAFRETE. A table matched by both, or
        /// joined to several condition rows, can appear more than once.
        /// </summary>
        public List<TabelaPrecoFrete> GetTabelaPrecoFreteComVinculoPVTabelaPreco()
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false);

            oSQL.SQL = $@"SELECT
	                            {GetSQLSelectTodosOsCamposTabelaPVPedidoItem("TBFRETE")}
                                FROM TABELAPRECOFRETE TBFRETE
                                LEFT JOIN PVTABELAPRECOCONDICAOTABELAFRETE TBFRETECONDICAO ON  TBFRETECONDICAO.IDTABELAPRECOFRETE = TBFRETE.IDTABELAPRECOFRETE
                                WHERE @DATAREFERENCIA BETWEEN TBFRETE.DATAINICIOVIGENCIA AND COALESCE(TBFRETE.DATAFIMVIGENCIA, @DATAREFERENCIA)	AND
                                      EXISTS (SELECT 1 FROM PVTABELAPRECOTABELAFRETE PTPF WHERE PTPF.IDTABELAPRECOFRETE = TBFRETE.IDTABELAPRECOFRETE)
                                ORDER BY TBFRETE.DESCRICAO";

            oSQL.ParamByName["DATAREFERENCIA"] = Contexto.Instance.DataHoraAtual.Date;


            List<TabelaPrecoFrete> retorno = oSQL.Open<TabelaPrecoFrete>();

            // Replacing SQL on the same query object reuses it. The parameter is set again below
            // before the second Open.
            oSQL.SQL = $@"SELECT
	                            {GetSQLSelectTodosOsCamposTabelaPVPedidoItem("TBFRETE")}
                                FROM TABELAPRECOFRETE TBFRETE
                                LEFT JOIN PVTABELAPRECOCONDICAOTABELAFRETE TBFRETECONDICAO ON  TBFRETECONDICAO.IDTABELAPRECOFRETE = TBFRETE.IDTABELAPRECOFRETE
                                WHERE @DATAREFERENCIA BETWEEN TBFRETE.DATAINICIOVIGENCIA AND COALESCE(TBFRETE.DATAFIMVIGENCIA, @DATAREFERENCIA) AND
                                      EXISTS (SELECT 1 FROM PVTABELAPRECOCONDICAOTABELAFRETE PTPF WHERE PTPF. IDTABELAPRECOFRETE = TBFRETECONDICAO.IDTABELAPRECOFRETE)
                                ORDER BY TBFRETE.DESCRICAO";

            oSQL.ParamByName["DATAREFERENCIA"] = Contexto.Instance.DataHoraAtual.Date;

            retorno.AddRange(oSQL.Open<TabelaPrecoFrete>());

            return retorno;
        }

        /// <summary>
        /// Delete guard that checks four link tables in a fixed order and throws on the first link
        /// it finds, so the message tells which kind of link blocks the delete. It never returns
        /// false: either it throws or it returns true. Only whether a row comes back matters,
        /// because each query selects just the constant 1.
        /// </summary>
        public bool VerificarRelacionamentos(long IDTabelaPrecoFrete)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false);

            oSQL.SQL = @"SELECT 1 FROM CONDICAOTABELAPRECO WHERE IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE";
            oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
            if (oSQL.OpenFirstOrDefault<CondicaoTabelaPreco>() != null)
            {
                throw new System.Exception("Não é possível excluir a Tabela Preço Frete selecionado porque há vínculo com uma Condição de Pagamento.");
            }

            oSQL.SQL = @"SELECT 1 FROM PVPEDIDO WHERE IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE";
            oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
            if (oSQL.OpenFirstOrDefault<PVPedido>() != null)
            {
                throw new System.Exception("Este registro não pode ser removido pois já existe lançamentos de pedido utilizando esta tabela de preço Frete.");
            }

            oSQL.SQL = @"SELECT 1 FROM PVTABELAPRECOTABELAFRETE WHERE IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE";
            oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
            if (oSQL.OpenFirstOrDefault<PVTabelaPrecoTabelaFrete>() != null)
            {
                throw new System.Exception("Este registro não pode ser removido pois esta associado a uma tabela de preço.");
            }

            oSQL.SQL = @"SELECT 1 FROM PVTABELAPRECOCONDICAOTABELAFRETE WHERE IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE";
            oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
            if (oSQL.OpenFirstOrDefault<PVTabelaPrecoCondicaoTabelaFrete>() != null)
            {
                throw new System.Exception("Este registro não pode ser removido pois esta associado a uma tabela de preço.");
            }

            return true;
        }

        /// <summary>
        /// Current tables of the context's group whose ID is not in listaJaInseridos. The IDs are
        /// joined into the SQL as text, so {3, 7} becomes "NOT IN (3, 7)".
        /// </summary>
        public List<TabelaPrecoFrete> GetTabelaPrecoFreteSemVinculoPVTabelaPreco(long[] listaJaInseridos = null)
        {
            // A null or empty list is replaced by {0} so the SQL stays "NOT IN (0)" instead of the
            // invalid "NOT IN ()".
            if (listaJaInseridos == null || listaJaInseridos.Length == 0)
            {
                listaJaInseridos = new long[] { 0 };
            }

            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false);

            oSQL.SQL = $@"SELECT
	                            {GetSQLSelectTodosOsCamposTabelaPVPedidoItem("TBFRETE")}
                                FROM TABELAPRECOFRETE TBFRETE	                                                                                                
                                WHERE @DATAREFERENCIA BETWEEN TBFRETE.DATAINICIOVIGENCIA AND COALESCE(TBFRETE.DATAFIMVIGENCIA, @DATAREFERENCIA)	AND
                                    TBFRETE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL AND
                                    TBFRETE.IDTABELAPRECOFRETE NOT IN ({string.Join(", ",listaJaInseridos)})                             
                                ORDER BY TBFRETE.DESCRICAO";

            oSQL.ParamByName["DATAREFERENCIA"] = Contexto.Instance.DataHoraAtual.Date;
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

            return oSQL.Open<TabelaPrecoFrete>();
        }

        /// <summary>
        /// Loads tables by a list of IDs, with no date or group filter, ordered by description. A
        /// null or empty list becomes "IN (0)". The query is created with the parameterless
        /// SQLQueryNewInstance, so the DAO's TransactionDB is not passed to it.
        /// </summary>
        public async Task<List<TabelaPrecoFrete>> GetByListIDTabelaPrecoFreteAsync(long[] IDsTabelaPrecoFrete)
        {
            if (IDsTabelaPrecoFrete == null || IDsTabelaPrecoFrete.Length == 0)
            {
                IDsTabelaPrecoFrete = new long[] { 0 };
            }

            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance();

            oSQL.SQL = $@"SELECT
	                            {GetSQLSelectTodosOsCamposTabelaPVPedidoItem("TBFRETE")}
                                FROM TABELAPRECOFRETE TBFRETE	                                                                                                
                                WHERE TBFRETE.IDTABELAPRECOFRETE IN ({string.Join(", ", IDsTabelaPrecoFrete)})                             
                                ORDER BY TBFRETE.DESCRICAO";

            return await oSQL.OpenAsync<TabelaPrecoFrete>();
        }


        /// <summary>
        /// Sync form of the price-table lookup; all filtering is built by
        /// PreparaSQLGetVigentesByTabelaPreco.
        /// </summary>
        public List<TabelaPrecoFrete> GetVigentesByTabelaPreco(long IDPVTabelaPreco, long? IDPVMoeda = null, TabelaPrecoTipoFrete? TabelaPrecoTipoFrete = null)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false);

            PreparaSQLGetVigentesByTabelaPreco(oSQL, IDPVTabelaPreco, IDPVMoeda, TabelaPrecoTipoFrete);

            return oSQL.Open<TabelaPrecoFrete>();
        }

        public async Task<List<TabelaPrecoFrete>> GetVigentesByTabelaPrecoAsync(long IDPVTabelaPreco, long? IDPVMoeda = null, TabelaPrecoTipoFrete? TabelaPrecoTipoFrete = null)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false);

            PreparaSQLGetVigentesByTabelaPreco(oSQL, IDPVTabelaPreco, IDPVMoeda, TabelaPrecoTipoFrete);

            return await oSQL.OpenAsync<TabelaPrecoFrete>();
        }

        /// <summary>
        /// Returns true when, among the listed price tables that have any freight link (direct or
        /// through a condition), none lacks a current direct PVTABELAPRECOTABELAFRETE link to the
        /// given freight table. For example, with price tables {10, 20} and freight 5: if 10 has a
        /// current link to 5 and 20 has no links at all, the result is true; if 20 is linked only
        /// to freight 6, the result is false. The array must not be null, because Length is read
        /// directly.
        /// </summary>
        public async Task<bool> TabelaPrecoFreteEstaEmTodasAsPVTabelasPrecoAsync(long[] IDPVTabelaPreco, long IDTabelaPrecoFrete)
        {
            // An empty list holds nothing to contradict, so the method returns true without a
            // query.
            if (IDPVTabelaPreco.Length == 0)
            {
                return true;
            }

            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false);

            // The LEFT JOIN finds a TPF row only when the EXISTS finds a current direct link to
            // @IDTABELAPRECOFRETE. "TPF.IDTABELAPRECOFRETE IS NULL" therefore keeps only the price
            // tables that lack that link, and NOT EXISTS turns "none left" into true. The
            // condition joins inside the EXISTS are LEFT JOINs, so they do not restrict the match.
            oSQL.SQL = $@"SELECT NOT EXISTS 
                                    (SELECT IDPVTABELAPRECO 
                                        FROM PVTABELAPRECO PVTP 
                                        LEFT JOIN TABELAPRECOFRETE TPF ON(
	                                        EXISTS(
                                                SELECT IDPVTABELAPRECOTABELAFRETE 
                                                FROM PVTABELAPRECOTABELAFRETE PVTPTF 
                                                LEFT JOIN PVTABELAPRECOCONDICAOTABELAFRETE PRECOCONDICAOFRETE
			                                        ON PRECOCONDICAOFRETE.IDTABELAPRECOFRETE = PVTPTF.IDTABELAPRECOFRETE
			                                        AND @DATAHORAREFERENCIA BETWEEN PRECOCONDICAOFRETE.DATAHORAINICIOVIGENCIA AND COALESCE(PRECOCONDICAOFRETE.DATAHORAFIMVIGENCIA, @DATAHORAREFERENCIA)
		                                        LEFT JOIN PVTABELAPRECOCONDICAO PRECOCONDICAO
			                                        ON (PRECOCONDICAO.IDPVTABELAPRECOCONDICAO = PRECOCONDICAOFRETE.IDPVTABELAPRECOCONDICAO)
		                                            WHERE PVTPTF.IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO 
		                                            AND PVTPTF.IDTABELAPRECOFRETE = TPF.IDTABELAPRECOFRETE 
		                                            AND TPF.IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE
		                                            AND @DATAHORAREFERENCIA BETWEEN PVTPTF.DATAHORAINICIOVIGENCIA AND COALESCE(PVTPTF.DATAHORAFIMVIGENCIA, @DATAHORAREFERENCIA))
                                            ) 
                                        WHERE PVTP.IDPVTABELAPRECO IN ({string.Join(",", IDPVTabelaPreco)})
                                        AND (EXISTS(SELECT IDPVTABELAPRECO FROM PVTABELAPRECOTABELAFRETE WHERE IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO)
		                                    OR EXISTS(SELECT IDPVTABELAPRECOCONDICAO FROM PVTABELAPRECOCONDICAO INNER JOIN PVTABELAPRECOCONDICAOTABELAFRETE USING(IDPVTABELAPRECOCONDICAO) WHERE IDPVTABELAPRECO = PVTP.IDPVTABELAPRECO))
                                        AND TPF.IDTABELAPRECOFRETE IS NULL) ";

            oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
            oSQL.ParamByName["DATAHORAREFERENCIA"] = Contexto.Instance.DataHoraAtual;

            // The single boolean column of the single row is read as the result.
            return await oSQL.OpenFirstOrDefaultAsync<bool>();
        }

        /// <summary>
        /// Builds the shared query: freight tables current on the date (compared by day), where the
        /// price table is linked directly, or linked through one of its conditions. The links are
        /// checked against the full date-time reference. If the price table has no freight link
        /// rows at all, current or expired, every current freight table is returned. DISTINCT
        /// removes the duplicates that the two LEFT JOINs can create.
        /// </summary>
        private void PreparaSQLGetVigentesByTabelaPreco(ISQLQuery oSQL, long IDPVTabelaPreco, long? IDPVMoeda = null, TabelaPrecoTipoFrete? TabelaPrecoTipoFrete = null)
        {
            oSQL.SQL = $@"SELECT DISTINCT
	                            {base.GetStringPersistableAttributes("TBFRETE")}
                                FROM
	                                TABELAPRECOFRETE TBFRETE  
                                    LEFT JOIN PVTABELAPRECOTABELAFRETE PRECOFRETE
		                                ON PRECOFRETE.IDTABELAPRECOFRETE = TBFRETE.IDTABELAPRECOFRETE
		                                AND @DATAHORAREFERENCIA BETWEEN PRECOFRETE.DATAHORAINICIOVIGENCIA AND COALESCE(PRECOFRETE.DATAHORAFIMVIGENCIA, @DATAHORAREFERENCIA)
		                                AND PRECOFRETE.IDPVTABELAPRECO = @IDPVTABELAPRECO
	                                LEFT JOIN PVTABELAPRECOCONDICAOTABELAFRETE PRECOCONDICAOFRETE
		                                ON PRECOCONDICAOFRETE.IDTABELAPRECOFRETE = TBFRETE.IDTABELAPRECOFRETE
		                                AND @DATAHORAREFERENCIA BETWEEN PRECOCONDICAOFRETE.DATAHORAINICIOVIGENCIA AND COALESCE(PRECOCONDICAOFRETE.DATAHORAFIMVIGENCIA, @DATAHORAREFERENCIA)
	                                LEFT JOIN PVTABELAPRECOCONDICAO PRECOCONDICAO
		                                ON PRECOCONDICAO.IDPVTABELAPRECOCONDICAO = PRECOCONDICAOFRETE.IDPVTABELAPRECOCONDICAO
		                                AND PRECOCONDICAO.IDPVTABELAPRECO = @IDPVTABELAPRECO
                                WHERE
	                                @DATAREFERENCIA BETWEEN TBFRETE.DATAINICIOVIGENCIA AND COALESCE(TBFRETE.DATAFIMVIGENCIA, @DATAREFERENCIA)
	                                AND (PRECOFRETE.IDPVTABELAPRECO IS NOT NULL 
		                                OR PRECOCONDICAO.IDPVTABELAPRECO IS NOT NULL
                                        OR (NOT EXISTS(SELECT IDPVTABELAPRECO FROM PVTABELAPRECOTABELAFRETE WHERE IDPVTABELAPRECO = @IDPVTABELAPRECO)
                                            AND NOT EXISTS(SELECT IDPVTABELAPRECOCONDICAO FROM PVTABELAPRECOCONDICAO INNER JOIN PVTABELAPRECOCONDICAOTABELAFRETE USING(IDPVTABELAPRECOCONDICAO) WHERE IDPVTABELAPRECO = @IDPVTABELAPRECO))) ";

            // Optional filters are appended with AND after the closing parenthesis of the OR
            // block, so they restrict every branch. They must stay after that block.
            if (IDPVMoeda.HasValue)
            {
                oSQL.SQL += " AND TBFRETE.IDPVMOEDA = @IDPVMOEDA ";
                oSQL.ParamByName["IDPVMOEDA"] = IDPVMoeda;
            }

            if (TabelaPrecoTipoFrete.HasValue)
            {
                oSQL.SQL += " AND TBFRETE.TIPOFRETE = @TIPOFRETE ";
                oSQL.ParamByName["TIPOFRETE"] = (int)TabelaPrecoTipoFrete.Value;
            }

            oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
            // Two reference values: the full date-time for link validity, and only the day for the
            // freight table's own dates.
            oSQL.ParamByName["DATAHORAREFERENCIA"] = Contexto.Instance.DataHoraAtual;
            oSQL.ParamByName["DATAREFERENCIA"] = Contexto.Instance.DataHoraAtual.Date;
        }

        /// <summary>
        ///     Metodo que retorna os campos para o select padrão de consulta da tabela TabelaPrecoFrete 
        ///     &lt;param name="Alias"&gt;Identificação da tabela(Opcional).&lt;/param&gt;
        ///     &lt;returns&gt;Retorna os campos em formato string.&lt;/returns&gt;
        /// </summary>
        private string GetSQLSelectTodosOsCamposTabelaPVPedidoItem(string Alias)
        {
            // A blank alias falls back to the table name, so the list stays valid in queries that
            // do not alias the table.
            if (string.IsNullOrWhiteSpace(Alias))
            {
                Alias = "TABELAPRECOFRETE";
            }

            // Only these fourteen columns are selected. A column added to the entity must also be
            // added here for the queries that use this list.
            return $@" {Alias}.IDTABELAPRECOFRETE, 
	                        {Alias}.CODIGO, 
	                        {Alias}.DESCRICAO, 
	                        {Alias}.IDGRUPOEMPRESARIAL, 
	                        {Alias}.DATAINICIOVIGENCIA, 
	                        {Alias}.DATAFIMVIGENCIA, 
	                        {Alias}.CHAVEERP, 
	                        {Alias}.TIPOFRETE,
                            {Alias}.IDPVMOEDA,
                            {Alias}.EDITARVALORBASE,
                            {Alias}.UTILIZARVALORDESCARGA,
                            {Alias}.UTILIZARVALORADICIONALENTREGA,
                            {Alias}.EXIBIRVALORPORTONELADA,
                            {Alias}.EXIBIRDISTANCIACOBRAR";
        }

        /// <summary>
        /// Pairs the product with current tables of the same freight type, joined on
        /// PRODUTO.TIPOFRETE, with the highest table ID first. Validity uses the database's
        /// CURRENT_DATE, not the context date. A null TipoFrete or IDProduto binds as NULL, and "=
        /// NULL" matches no row.
        /// </summary>
        public async Task<List<ContainerCalculaFreteItensFOB>> BuscaTabelaFreteParaFOBAsync(long? IDProduto, long? TipoFrete, long? IDPVMoeda)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false);
            oSQL.SQL = $@"SELECT P.IDPRODUTO,
                                     TPF.TIPOFRETE,
                                     TPF.IDTABELAPRECOFRETE
                                FROM TABELAPRECOFRETE TPF
                                INNER JOIN PRODUTO P ON P.TIPOFRETE = TPF.TIPOFRETE
                                WHERE CURRENT_DATE BETWEEN TPF.DATAINICIOVIGENCIA AND COALESCE(TPF.DATAFIMVIGENCIA, CURRENT_DATE)
                                  AND TPF.TIPOFRETE = @TIPOFRETE
                                  AND IDPRODUTO = @IDPRODUTO
                                 -- AND IDPVMOEDA = @IDPVMOEDA
                                ORDER BY TPF.idtabelaprecofrete desc ";

            oSQL.ParamByName["TIPOFRETE"] = TipoFrete;
            oSQL.ParamByName["IDPRODUTO"] = IDProduto;
            oSQL.ParamByName["IDPVMOEDA"] = IDPVMoeda;

            return await oSQL.OpenAsync<ContainerCalculaFreteItensFOB>();
        }

        /// <summary>
        /// Returns true when no other table in the same business group has the same description,
        /// ignoring case. The record's own ID is excluded, so saving an unchanged description does
        /// not count as a clash. Descricao must not be null, because ToUpper is called on it.
        /// </summary>
        public bool VerificarDescricaoExiste(TabelaPrecoFrete TabelaPrecoFrete)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false);

            oSQL.SQL = @"SELECT DESCRICAO 
                               FROM TABELAPRECOFRETE 
                              WHERE TABELAPRECOFRETE.IDTABELAPRECOFRETE != @IDTABELAPRECOFRETE
                                AND UPPER(DESCRICAO) = @DESCRICAO
                                AND TABELAPRECOFRETE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

            oSQL.ParamByName["IDTABELAPRECOFRETE"] = TabelaPrecoFrete.IDTabelaPrecoFrete;
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = TabelaPrecoFrete.IDGrupoEmpresarial;
            oSQL.ParamByName["DESCRICAO"] = TabelaPrecoFrete.Descricao.ToUpper();

            return oSQL.Open<TabelaPrecoFrete>().Count == 0;
        }


        /// <summary>
        /// The tables valid today (in the current business group) linked to the product, or to
        /// its product class when given; with IDPVMoeda, only the tables of that currency.
        /// </summary>
        public async Task<List<TabelaPrecoFrete>> GetVigentesByProdutoOuClasseAsync(long IDProduto, long? IDClasseDeProduto, long? IDPVMoeda)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false);

            oSQL.SQL = $@"SELECT
	                            {GetSQLSelectTodosOsCamposTabelaPVPedidoItem("TBFRETE")}
                                FROM
	                                TABELAPRECOFRETE TBFRETE
                                WHERE
	                                DATE(@DATAREFERENCIA) BETWEEN DATE(TBFRETE.DATAINICIOVIGENCIA) AND DATE(COALESCE(TBFRETE.DATAFIMVIGENCIA, @DATAREFERENCIA))
	                                AND TBFRETE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                    AND (EXISTS(SELECT 1 FROM TABELAPRECOFRETEFRETEPORPRODUTO PP WHERE PP.IDTABELAPRECOFRETE = TBFRETE.IDTABELAPRECOFRETE AND PP.IDPRODUTO = @IDPRODUTO)
                                         OR EXISTS(SELECT 1 FROM TABELAPRECOFRETEFRETEPORCLASSEDEPRODUTO PC WHERE PC.IDTABELAPRECOFRETE = TBFRETE.IDTABELAPRECOFRETE AND PC.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO))";

            // Appended after the closing parenthesis of the product/class OR block, so the
            // currency filter applies to both branches.
            if (IDPVMoeda.HasValue)
            {
                oSQL.SQL += " AND TBFRETE.IDPVMOEDA = @IDPVMOEDA ";
                oSQL.ParamByName["IDPVMOEDA"] = IDPVMoeda;
            }

            oSQL.ParamByName["IDPRODUTO"] = IDProduto;
            // A null class ID binds as NULL, and "= NULL" never matches, so without a class only
            // the product link can select a table.
            oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;
            oSQL.ParamByName["DATAREFERENCIA"] = Contexto.Instance.DataHoraAtual.Date;
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

            return await oSQL.OpenAsync<TabelaPrecoFrete>();
        }
    }
}
