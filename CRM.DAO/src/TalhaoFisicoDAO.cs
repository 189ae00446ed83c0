/*
 * Reads TALHAOFISICO rows and returns them as Talhaofisico entities, either directly by key or
 * filtered by partner, vínculo imobiliário, safra, plantio or vistoria. Each method opens an
 * ISQLQuery from Contexto.Util on the DAO's TransactionDB inside a using block, sets the SQL text,
 * binds named parameters and maps the rows with Open or OpenAsync, so the query is disposed as
 * soon as the read ends. The Prepara/Prepare helpers only fill the SQL and parameters of a query
 * the caller owns, which lets the sync and async versions share one statement. Most lookups reach
 * the talhão through VINCULOIMOBILIARIOTALHAOFISICO, VINCULOIMOBILIARIO, LOCAL and PARCEIRO to
 * scope the result to a partner's property.
 */
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe DAO para a tabela TALHAOFISICO
    /// </summary>
    public class TalhaoFisicoDAO : AbstractDAO<Talhaofisico>
    {
        /// <summary>
        /// Construtor da classe TalhaoFisicoDAO
        /// </summary>
        /// <param name="TransactionDB"></param>
        /// <param name="Controller"></param>
        public TalhaoFisicoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Buscar um talhão físico pelo id
        /// </summary>
        /// <param name="IDTalhaoFisico"></param>
        /// <returns></returns>
        public Talhaofisico Get(long IDTalhaoFisico)
        {
            // Delegates to the base class's generic lookup with the given key; GetAsync below is
            // the awaitable form of the same call.
            return GetGeneric(IDTalhaoFisico);
        }

        public async Task<Talhaofisico> GetAsync(long IDTalhaoFisico)
        {
            return await GetGenericAsync(IDTalhaoFisico);
        }

        /// <summary>
        /// Writes the plain select over TALHAOFISICO into the caller's query; when IDTalhaoFisico
        /// is null no filter is appended and every row of the table is returned, which is what
        /// GetList relies on.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, bool apenasAtivas = true, long? IDTalhaoFisico = null)
        {
            // The always-true "1 = 1" lets each optional filter be appended starting with AND,
            // without checking whether it is the first condition.
            string SelectGet = $@"SELECT {this.GetStringPersistableAttributes()}
                              FROM TALHAOFISICO 
                             WHERE 1 = 1 ";

            if (IDTalhaoFisico != null)
            {
                SelectGet += " AND IDTALHAOFISICO = @IDTALHAOFISICO ";
                // The parameter is bound only in the branch that adds its placeholder, so the
                // statement never carries a parameter it does not use.
                oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;
            }            

            oSQL.SQL = SelectGet;
        }

        /// <summary>
        /// Returns the talhões tied to the given vínculo imobiliário whose local belongs to the
        /// partner or to a partner below it; the statement is built by PrepareSQLTalhaoPropriedade
        /// and read asynchronously inside the using block, so the query is disposed only after the
        /// await completes.
        /// </summary>
        public async Task<List<Talhaofisico>> GetTalhaoPrePlantio(long IDParceiro, long? IDVinculoImobiliario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLTalhaoPropriedade(oSQL, IDParceiro, IDVinculoImobiliario);
                return await oSQL.OpenAsync<Talhaofisico>();
            }
        }

        private void PrepareSQLTalhaoPropriedade(ISQLQuery oSQL, long IDParceiro, long? IDVinculoImobiliario)
        {
            // Columns are prefixed with the TF alias because IDTALHAOFISICO also exists in VITF.
            // The chain is all inner joins, so a talhão missing its unit, local, property or
            // partner row drops out. Partner example: @IDPARCEIRO = 10 matches locals of partner
            // 10 and of partner 25 when partner 25 has IDPARCEIROSUPERIOR = 10.
            oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("TF")}
                            FROM TALHAOFISICO TF
                           INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON VITF.IDTALHAOFISICO = TF.IDTALHAOFISICO
                           INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO
                           INNER JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                           INNER JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                           INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = TF.IDUNIDADEDEMEDIDA
                           INNER JOIN PARCEIRO PA ON PA.IDPARCEIRO = L.IDPARCEIRO
                           WHERE (PA.IDPARCEIRO = @IDPARCEIRO OR PA.IDPARCEIROSUPERIOR = @IDPARCEIRO) 
                             AND VI.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO";

            // The @IDPARCEIRO placeholder appears twice in the WHERE clause, and this single named
            // binding supplies both.
            oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
            oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;
        }

        /// <summary>
        /// Método para buscar a lista de talhoes físicos
        /// </summary>
        /// <returns></returns>
        public List<Talhaofisico> GetList(bool apenasAtivas = true)
        {
            // Calls PreparaSQLGet without an ID, so the query selects every talhão in the table.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, apenasAtivas);
                return oSQL.Open<Talhaofisico>();
            }
        }

        public List<Talhaofisico> GetListByIds(List<long> IDsTalhaoFisico)
        {
            // Returns an empty list without querying, because an empty list would produce "IN ()",
            // which is not valid SQL.
            if (IDsTalhaoFisico.Count == 0)
                return new List<Talhaofisico>();

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The IDs are written into the IN list as literal text: [3, 7, 12] gives "IN
                // (3,7,12)". Because they are longs, the text holds only digits, commas and minus
                // signs. A repeated ID only repeats a value in the list and does not repeat rows.
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes()}
                              FROM TALHAOFISICO 
                             WHERE 1 = 1 
                                AND IDTALHAOFISICO IN ({string.Join(",", IDsTalhaoFisico)})";
                return oSQL.Open<Talhaofisico>();
            }
        }

        private void PreparaSQLGetListPropriedade(long IDParceiro, long IDVinculoImobiliario, ISQLQuery oSQL)
        {
            // Unlike the other partner lookups, this one matches only locals owned directly by
            // @IDPARCEIRO and ignores sub-partners. It adds the unit abbreviation and the
            // area-type description as extra aliased columns. The LEFT JOIN keeps talhões that
            // have no tipo de área and leaves TIPODEAREADESCRICAO null for them.
            oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("TF")},
                                 UM.SIGLA AS SIGLAUNIDADEDEMEDIDA,
                                 TA.DESCRICAO AS TIPODEAREADESCRICAO
                            FROM TALHAOFISICO TF
                           INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON VITF.IDTALHAOFISICO = TF.IDTALHAOFISICO
                           INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO
                           INNER JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                           INNER JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                           INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = TF.IDUNIDADEDEMEDIDA
                           INNER JOIN PARCEIRO PA ON PA.IDPARCEIRO = L.IDPARCEIRO
                            LEFT JOIN TIPODEAREA TA ON TA.IDTIPODEAREA = TF.IDTIPODEAREA
                           WHERE L.IDPARCEIRO = @IDPARCEIRO
                             AND VI.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO
                           ORDER BY TF.NOME";
            oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
            oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;
        }

        /// <summary>
        /// Método para buscar a lista de talhoes físicos
        /// </summary>
        /// <returns></returns>
        public List<Talhaofisico> GetListPropriedade(long IDParceiro, long IDVinculoImobiliario)
        {
            // The sync and async versions share PreparaSQLGetListPropriedade, so a change to the
            // statement there reaches both.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPropriedade(IDParceiro, IDVinculoImobiliario, oSQL);
                return oSQL.Open<Talhaofisico>();
            }
        }

        /// <summary>
        /// The await sits inside the using block, so the query is disposed only after the
        /// asynchronous read has finished.
        /// </summary>
        public async Task<List<Talhaofisico>> GetListPropriedadeAsync(long IDParceiro, long IDVinculoImobiliario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPropriedade(IDParceiro, IDVinculoImobiliario, oSQL);
                return await oSQL.OpenAsync<Talhaofisico>();
            }
        }

        public List<Talhaofisico> GetListPropriedadePorPlantio(long IDParceiro, long IDVinculoImobiliario, long IDSafra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // DISTINCT is needed because the join to PLANTIOCOLHEITA yields one row for each
                // plantio of the talhão in the safra. Talhões with no plantio in @IDSAFRA are
                // dropped by that inner join. Only the ID and a display NOME are selected: NOME
                // 'A1', AREA 12.5 and SIGLA 'ha' give 'A1 - 12.5ha'.
                oSQL.SQL = $@"SELECT DISTINCT TF.IDTALHAOFISICO AS IDTALHAOFISICO,
                                              TF.NOME || ' - ' || TF.AREA || UM.SIGLA AS NOME
                                FROM TALHAOFISICO TF
                               INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON VITF.IDTALHAOFISICO = TF.IDTALHAOFISICO
                               INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO
                               INNER JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                               INNER JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                               INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = TF.IDUNIDADEDEMEDIDA
                               INNER JOIN PARCEIRO PA ON PA.IDPARCEIRO = L.IDPARCEIRO
                               INNER JOIN PLANTIOCOLHEITA PC ON TF.IDTALHAOFISICO = PC.IDTALHAOFISICO
                               WHERE (PA.IDPARCEIRO = @IDPARCEIRO OR PA.IDPARCEIROSUPERIOR = @IDPARCEIRO)
                                 AND VI.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO
                                 AND PC.IDSAFRA = @IDSAFRA
                               ORDER BY TF.NOME";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;
                oSQL.ParamByName["IDSAFRA"] = IDSafra;
                return oSQL.Open<Talhaofisico>();
            }
        }

        public List<Talhaofisico> GetTalhaoPerenePorVistoria(long IDParceiro, long IDVinculoImobiliario, long IDSafra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Reaches the talhões through VISTORIA rather than plantio. A safra with ATIVO
                // null counts as active, alongside ATIVO = 1. The inner join to ATENDIMENTO keeps
                // only vistorias that have an atendimento. DISTINCT collapses several vistorias of
                // the same talhão into one row, which also carries its IDPROPRIEDADE.
                oSQL.SQL = $@"SELECT DISTINCT TALHAOFISICO.IDTALHAOFISICO,
                                                           TALHAOFISICO.NOME || ' - ' || TALHAOFISICO.AREA || UM.SIGLA AS NOME,
                                                           PROPRIEDADE.IDPROPRIEDADE
                                             FROM TALHAOFISICO
                                            INNER JOIN VISTORIA ON (TALHAOFISICO.IDTALHAOFISICO = VISTORIA.IDTALHAOFISICO)
                                            INNER JOIN ATENDIMENTO AT ON (VISTORIA.IDATENDIMENTO = AT.IDATENDIMENTO)
                                            INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON (VITF.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO)
                                            INNER JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO)
                                            INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = TALHAOFISICO.IDUNIDADEDEMEDIDA
                                            INNER JOIN PROPRIEDADE ON (PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE)
                                            INNER JOIN SAFRA ON (SAFRA.IDSAFRA = VISTORIA.IDSAFRA)
                                            INNER JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                                            INNER JOIN PARCEIRO PA ON PA.IDPARCEIRO = L.IDPARCEIRO
                                            WHERE (SAFRA.ATIVO = 1 OR SAFRA.ATIVO IS NULL)
                                              AND (PA.IDPARCEIRO = @IDPARCEIRO OR PA.IDPARCEIROSUPERIOR = @IDPARCEIRO)
                                              AND VI.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO
                                              AND SAFRA.IDSAFRA = @IDSAFRA
                                            ORDER BY NOME";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;
                oSQL.ParamByName["IDSAFRA"] = IDSafra;
                return oSQL.Open<Talhaofisico>();
            }
        }

        public List<Talhaofisico> GetTalhoesSemPlantio(long IDParceiro, long IDVinculoImobiliario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Uses the same partner and vínculo scoping and display NOME as the queries above
                // and also returns VI.IDPROPRIEDADE. No plantio or safra table is joined, so the
                // result depends only on the vínculo links. DISTINCT merges any rows repeated by
                // the joins.
                oSQL.SQL = $@"SELECT DISTINCT TF.IDTALHAOFISICO AS IDTALHAOFISICO,
                                                  TF.NOME || ' - ' || TF.AREA || UM.SIGLA AS NOME,
                                                  VI.IDPROPRIEDADE
                                              FROM 
                                                  TALHAOFISICO TF
                                              INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON VITF.IDTALHAOFISICO = TF.IDTALHAOFISICO
                                              INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO
                                              INNER JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                              INNER JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                                              INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = TF.IDUNIDADEDEMEDIDA
                                              INNER JOIN PARCEIRO PA ON PA.IDPARCEIRO = L.IDPARCEIRO
                                              WHERE 
                                                    (PA.IDPARCEIRO = @IDPARCEIRO OR PA.IDPARCEIROSUPERIOR = @IDPARCEIRO)
                                                AND VI.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO
                                              ORDER BY NOME";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;
                return oSQL.Open<Talhaofisico>();
            }
        }
    }
}
