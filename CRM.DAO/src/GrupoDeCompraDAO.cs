/*
 * Reads, saves and removes purchase-group records from GRUPODECOMPRA, and builds report rows that
 * join each group to its type, its owning partner and its member partners. Every method opens its
 * own query object bound to the DAO's TransactionDB. It builds the SQL text step by step, adding
 * optional filters and their named parameters, then maps the rows to entities or report
 * containers. Saving fills in a missing ID and code through Controller before handing the entity
 * to the base class. The sync and async forms of Get share a single preparer, so both run the same
 * query.
 */
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// DAO Class de GrupoDeCompra
    /// </summary>
    public class GrupoDeCompraDAO : AbstractDAO<GrupoDeCompra>
    {
        /// <summary>
        /// Constructor da GrupoDeCompraDAO
        /// </summary>
        public GrupoDeCompraDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        #region GET
        /// <summary>
        /// Obtém um registro pela chave primária
        /// </summary>
        /// <param name="IDGrupoDeCompra"></param>
        public GrupoDeCompra Get(long IDGrupoDeCompra)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(IDGrupoDeCompra, oSQL);
                return oSQL.OpenFirstOrDefault<GrupoDeCompra>();
            }
        }

        /// <summary>
        /// Obtém um registro pela chave primária
        /// </summary>
        /// <param name="IDGrupoDeCompra"></param>
        public async Task<GrupoDeCompra> GetAsync(long IDGrupoDeCompra)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(IDGrupoDeCompra, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<GrupoDeCompra>();
            }
        }

        private void PreparaSQLGet(long IDGrupoDeCompra, CRM.DAO.interfaces.ISQLQuery oSQL)
        {
            // Used by both Get and GetAsync; the key is bound as a parameter.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM GRUPODECOMPRA
                            WHERE IDGRUPODECOMPRA = @IDGRUPODECOMPRA";
            oSQL.ParamByName["IDGRUPODECOMPRA"] = IDGrupoDeCompra;
        }
        #endregion

        /// <summary>
        /// Obtém uma lista de registros
        /// </summary>
        /// <param name="IDParceiro"></param>
        /// <param name="IDTipoGrupoDeCompra"></param>
        public List<GrupoDeCompra> GetList(long? IDParceiro = null, long? IDTipoGrupoDeCompra = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The "WHERE 1 = 1" base lets each optional filter be appended with " AND",
                // whichever filters are present.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM GRUPODECOMPRA
                                WHERE 1 = 1 ";
                if (IDParceiro.HasValue)
                {
                    oSQL.SQL += " AND IDPARCEIRO = @IDPARCEIRO";
                    oSQL.ParamByName["IDPARCEIRO"] = IDParceiro.Value;
                }
                if (IDTipoGrupoDeCompra.HasValue)
                {
                    oSQL.SQL += " AND IDTIPOGRUPODECOMPRA = @IDTIPOGRUPODECOMPRA";
                    oSQL.ParamByName["IDTIPOGRUPODECOMPRA"] = IDTipoGrupoDeCompra.Value;
                }
                // ORDER BY is appended only after every optional filter, because SQL needs it at
                // the end.
                oSQL.SQL += " ORDER BY CODIGO";
                return oSQL.Open<GrupoDeCompra>();
            }
        }

        /// <summary>
        /// Obtém os dados de consulta dos grupos de compra 
        /// </summary>
        /// <param name="IDsGrupoDeCompra">Array de ID's dos grupos de compra a serem consultados</param>
        public async Task<List<ContainerRelatorioGrupoDeCompraConsulta>> GetDadosAtendimentoAsync(long[] IDsGrupoDeCompra)
        {
            using (var oSQL =  Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                    // Returns one row per group and member partner. PS is the group's owning
                    // partner (G.IDPARCEIRO) and P is a member taken from GRUPODECOMPRAPARCEIRO.
                    // The inner joins drop groups that have no member rows. The left joins to
                    // LOCAL and VINCULOIMOBILIARIO keep members that have no land, and COALESCE
                    // turns their missing sum into 0. A member with two locals whose rows hold
                    // areas 10 and 5 therefore gets AREACULTIVAVEL 15. The group IDs are written
                    // into the SQL as literal text.
                    oSQL.SQL = @"SELECT T.IDTIPOGRUPODECOMPRA,
	                                T.DESCRICAO AS DESCRICAOTIPOGRUPODECOMPRA,
	                                G.IDGRUPODECOMPRA,
	                                G.DESCRICAO AS DESCRICAOGRUPODECOMPRA,
	                                PS.IDPARCEIRO AS IDPARCEIROSUPERIOR,
	                                PS.NOME AS NOMEPARCEIROSUPERIOR,
	                                P.IDPARCEIRO AS IDPARCEIRO,
	                                P.NOME AS NOMEPARCEIRO,
	                                COALESCE(SUM(V.AREACULTIVAVEL),0) AS AREACULTIVAVEL
	                            FROM GRUPODECOMPRA G
	                                INNER JOIN TIPOGRUPODECOMPRA T ON G.IDTIPOGRUPODECOMPRA = T.IDTIPOGRUPODECOMPRA
	                                INNER JOIN GRUPODECOMPRAPARCEIRO GP ON G.IDGRUPODECOMPRA = GP.IDGRUPODECOMPRA
	                                INNER JOIN PARCEIRO PS ON G.IDPARCEIRO = PS.IDPARCEIRO
	                                INNER JOIN PARCEIRO P ON GP.IDPARCEIRO = P.IDPARCEIRO
	                                LEFT JOIN LOCAL L ON P.IDPARCEIRO = L.IDPARCEIRO
	                                LEFT JOIN VINCULOIMOBILIARIO V ON L.IDLOCAL = V.IDLOCAL
                                WHERE G.IDGRUPODECOMPRA IN (" + string.Join(", ", IDsGrupoDeCompra) + @") 
                                GROUP BY T.IDTIPOGRUPODECOMPRA,T.DESCRICAO,G.IDGRUPODECOMPRA,
                                        G.DESCRICAO,PS.IDPARCEIRO,PS.NOME,P.IDPARCEIRO,P.NOME 
                                 ORDER BY T.DESCRICAO, G.DESCRICAO, P.NOME";
                return await oSQL.OpenAsync<ContainerRelatorioGrupoDeCompraConsulta>();
            }
        }

        /// <summary>
        /// Obtém os dados de consulta dos grupos de compra 
        /// </summary>
        /// <param name="ListIDTipoGrupoDeCompra">Array de ID's dos tipos de grupo de compra a serem consultados</param>
        /// <param name="IDGrupoDeCompra"></param>
        /// <param name="IDParceiro"></param>
        public List<ContainerRelatorioGrupoDeCompraConsulta> GetDadosRelatorio(long[] ListIDTipoGrupoDeCompra = null, long? IDGrupoDeCompra = null, long? IDParceiro = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Uses the same joins, columns and area sum as GetDadosAtendimentoAsync, but every
                // filter is optional; with no arguments it covers all groups.
                oSQL.SQL = @"SELECT T.IDTIPOGRUPODECOMPRA,
	                                T.DESCRICAO AS DESCRICAOTIPOGRUPODECOMPRA,
	                                G.IDGRUPODECOMPRA,
	                                G.DESCRICAO AS DESCRICAOGRUPODECOMPRA,
	                                PS.IDPARCEIRO AS IDPARCEIROSUPERIOR,
	                                PS.NOME AS NOMEPARCEIROSUPERIOR,
	                                P.IDPARCEIRO AS IDPARCEIRO,
	                                P.NOME AS NOMEPARCEIRO,
	                                COALESCE(SUM(V.AREACULTIVAVEL),0) AS AREACULTIVAVEL
	                            FROM GRUPODECOMPRA G
	                                INNER JOIN TIPOGRUPODECOMPRA T ON G.IDTIPOGRUPODECOMPRA = T.IDTIPOGRUPODECOMPRA
	                                INNER JOIN GRUPODECOMPRAPARCEIRO GP ON G.IDGRUPODECOMPRA = GP.IDGRUPODECOMPRA
	                                INNER JOIN PARCEIRO PS ON G.IDPARCEIRO = PS.IDPARCEIRO
	                                INNER JOIN PARCEIRO P ON GP.IDPARCEIRO = P.IDPARCEIRO
	                                LEFT JOIN LOCAL L ON P.IDPARCEIRO = L.IDPARCEIRO
	                                LEFT JOIN VINCULOIMOBILIARIO V ON L.IDLOCAL = V.IDLOCAL
                                WHERE 1 = 1 ";
                // A null array skips the type filter. The type IDs are written into the SQL as
                // literal text, while the other two filters use bound parameters.
                if (ListIDTipoGrupoDeCompra != null)
                {
                    oSQL.SQL += " AND G.IDTIPOGRUPODECOMPRA IN (" + string.Join(", ", ListIDTipoGrupoDeCompra) + @") ";
                }
                if (IDGrupoDeCompra.HasValue)
                {
                    oSQL.SQL += @" AND G.IDGRUPODECOMPRA = @IDGRUPODECOMPRA ";
                    oSQL.ParamByName["IDGRUPODECOMPRA"] = IDGrupoDeCompra.Value;
                }
                if (IDParceiro.HasValue)
                {
                    // Filters on the member partner P, not on the group's owning partner PS.
                    oSQL.SQL += @" AND P.IDPARCEIRO = @IDPARCEIRO ";
                    oSQL.ParamByName["IDPARCEIRO"] = IDParceiro.Value;
                }
                // The GROUP BY text starts without a leading space. Every fragment appended before
                // it therefore ends with a space, so the words do not run together.
                oSQL.SQL += @"GROUP BY T.IDTIPOGRUPODECOMPRA,T.DESCRICAO,G.IDGRUPODECOMPRA,
                                        G.DESCRICAO,PS.IDPARCEIRO,PS.NOME,P.IDPARCEIRO,P.NOME ";
                oSQL.SQL += @" ORDER BY T.DESCRICAO, G.DESCRICAO, P.NOME";
                return oSQL.Open<ContainerRelatorioGrupoDeCompraConsulta>();
            }
        }

        /// <summary>
        /// Salva (INSERT ou UPDATE)
        /// </summary>
        /// <param name="GrupoDeCompra"></param>
        public void Salvar(GrupoDeCompra GrupoDeCompra)
        {
            // An ID of -1 marks a new record, which gets its next ID from Controller inside the
            // same TransactionDB. A null, empty or "-1" code is replaced by the next CODIGO for
            // GRUPODECOMPRA. Both values are set on the entity before it is saved.
            if (GrupoDeCompra.IDGrupoDeCompra == -1) GrupoDeCompra.IDGrupoDeCompra = Controller.GetNextID("GRUPODECOMPRA", "", null, TransactionDB);
            if (string.IsNullOrEmpty(GrupoDeCompra.Codigo) || GrupoDeCompra.Codigo == "-1") GrupoDeCompra.Codigo = Controller.GetProxCodigoS("GRUPODECOMPRA", "CODIGO");
            // The base class persists the entity with the ID and code filled in above.
            SaveChanges(GrupoDeCompra);
        }

        /// <summary>
        /// Salva (INSERT ou UPDATE)
        /// </summary>
        /// <param name="GrupoDeCompra"></param>
        public async Task SalvarAsync(GrupoDeCompra GrupoDeCompra)
        {
            // The ID and code are obtained synchronously; only the final save is awaited.
            if (GrupoDeCompra.IDGrupoDeCompra == -1) GrupoDeCompra.IDGrupoDeCompra = Controller.GetNextID("GRUPODECOMPRA", "", null, TransactionDB);
            if (string.IsNullOrEmpty(GrupoDeCompra.Codigo) || GrupoDeCompra.Codigo == "-1") GrupoDeCompra.Codigo = Controller.GetProxCodigoS("GRUPODECOMPRA", "CODIGO");
            await SaveChangesAsync(GrupoDeCompra);
        }

        /// <summary>
        /// Remove um registro da tabela GrupoDeCompra
        /// </summary>
        /// <param name="IDGrupoDeCompra"></param>
        public void Remover(long IDGrupoDeCompra)
        {
            // Delegates to the base class's removal by primary key.
            Remove(IDGrupoDeCompra);
        }

        /// <summary>
        /// Verifica se a descrição já foi cadastrada
        /// </summary>
        /// <param name="Descricao"></param>
        /// <param name="IDDesconsiderar"></param>
        public bool ExisteDescricao(string Descricao, long? IDDesconsiderar = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // UPPER on both sides makes the match case-insensitive. Only the input is trimmed,
                // so the input " abc " matches a stored "ABC", but a stored "abc " still differs
                // from "abc".
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM GRUPODECOMPRA
                                WHERE UPPER(DESCRICAO) = UPPER(@DESCRICAO)";
                // Excluding the record being edited lets a record keep its own description without
                // counting as a duplicate.
                if (IDDesconsiderar.HasValue)
                {
                    oSQL.SQL += " AND IDGRUPODECOMPRA != @IDGRUPODECOMPRA";
                    oSQL.ParamByName["IDGRUPODECOMPRA"] = IDDesconsiderar;
                }

                // A null Descricao throws here, at Trim, before any query runs.
                oSQL.ParamByName["DESCRICAO"] = Descricao.Trim();

                // Loads every matching row just to test whether any exists.
                return (oSQL.Open<GrupoDeCompra>().Count > 0);
            }
        }

        /// <summary>
        /// Obtém os grupos de compra de um parceiro de forma assíncrona
        /// </summary>
        /// <param name="IDParceiro">ID do parceiro</param>
        public async Task<List<GrupoDeCompra>> GetGruposDeCompraPorParceiroAsync(long IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // DISTINCT is needed because the join can match a group several times, once per
                // member row that is current. A current member row is needed even when the partner
                // is the group's owner, so an owned group with no current members is not returned.
                // A null end date is replaced by CURRENT_DATE, which leaves the validity period
                // open-ended.
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("G") + @"
                                FROM GRUPODECOMPRA G
                                INNER JOIN GRUPODECOMPRAPARCEIRO P ON (
                                    G.IDGRUPODECOMPRA = P.IDGRUPODECOMPRA
                                    AND CURRENT_DATE BETWEEN P.DATAINICIOVIGENCIA AND COALESCE(P.DATAFIMVIGENCIA, CURRENT_DATE)
                                )
                                WHERE (G.IDPARCEIRO = @IDPARCEIRO OR P.IDPARCEIRO = @IDPARCEIRO)
                                AND CURRENT_DATE BETWEEN G.DATAINICIOVIGENCIA AND COALESCE(G.DATAFIMVIGENCIA, CURRENT_DATE)";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return await oSQL.OpenAsync<GrupoDeCompra>();
            }
        }

        /// <summary>
        /// Obtém a lista de grupos de compra do parceiro para serem utilizados na grid 
        /// </summary>
        /// <param name="IDParceiro">ID do parceiro</param>
        public List<GrupoDeCompra> GetListParaGrid(long? IDParceiro = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // VIGENTE is true when today falls within the group's validity period. DATE()
                // strips the time part, so a group whose end is today at 10:00 still counts as
                // current, because BETWEEN includes both ends.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("GC") + @",
                                TGC.DESCRICAO AS DESCRICAOTIPOGRUPODECOMPRA,
                                CURRENT_DATE BETWEEN DATE(GC.DATAINICIOVIGENCIA) AND COALESCE(DATE(GC.DATAFIMVIGENCIA), CURRENT_DATE) AS VIGENTE
                                FROM GRUPODECOMPRA GC
                                INNER JOIN TIPOGRUPODECOMPRA TGC ON TGC.IDTIPOGRUPODECOMPRA = GC.IDTIPOGRUPODECOMPRA
                                WHERE 1 = 1 ";
                // A null IDParceiro returns every group, not none.
                if (IDParceiro.HasValue)
                {
                    oSQL.SQL += " AND IDPARCEIRO = @IDPARCEIRO";
                    oSQL.ParamByName["IDPARCEIRO"] = IDParceiro.Value;
                }
                oSQL.SQL += " ORDER BY CODIGO";
                return oSQL.Open<GrupoDeCompra>();
            }
        }
    }
}
