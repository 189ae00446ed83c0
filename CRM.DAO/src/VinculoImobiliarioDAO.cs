/*
 * Reads and writes VINCULOIMOBILIARIO rows through the base DAO. Each query method opens an
 * ISQLQuery from Contexto.Util, fills in its SQL text and named parameters, and maps the rows onto
 * Vinculoimobiliario or a container type before the using block disposes the query. Most methods
 * pass the DAO's TransactionDB into the query. GetVinculosImobiliariosByIDLocal,
 * GetLocalizacaoPropriedade and GetValorAreaTotaleCultivavelPorCroqui create their query without
 * it. Single-row reads take the first mapped row through OpenFirstOrDefault, while saving and
 * removal go straight to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for Vinculoimobiliario, built on AbstractDAO, which supplies TransactionDB,
    /// GetStringPersistableAttributes, Remove and SaveChangesAsync as used below.
    /// </summary>
    public class VinculoImobiliarioDAO : AbstractDAO<Vinculoimobiliario>
    {
        /// <summary>
        /// Both arguments are optional and are passed unchanged to the base constructor.
        /// </summary>
        public VinculoImobiliarioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Builds the shared SELECT used by Get, GetAsync, GetList and GetListAsync. The WHERE 1 =
        /// 1 stub lets the optional filter be appended with a plain AND. With a null ID no filter
        /// is added and the query covers every row.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDVinculoImobiliario = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM VINCULOIMOBILIARIO
                           WHERE 1 = 1 ";

            if (IDVinculoImobiliario != null)
            {
                oSQL.SQL += @" AND IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO ";
                oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;
            }
        }

        /// <summary>
        /// With no ID the filter is dropped, so the result is whichever row the unfiltered query
        /// yields first. Pass an ID to get a specific link.
        /// </summary>
        public Vinculoimobiliario Get(long? IDVinculoImobiliario = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDVinculoImobiliario);

                return oSQL.OpenFirstOrDefault<Vinculoimobiliario>();
            }
        }

        /// <summary>
        /// Same optional-filter pattern as PreparaSQLGet, but on IDPROPRIEDADE, so a null argument
        /// yields the first row of the whole table. GetByIDPropriedade below makes the ID mandatory
        /// instead.
        /// </summary>
        public Vinculoimobiliario GetPorIDPropriedade(long? IDPropriedade = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM VINCULOIMOBILIARIO
                           WHERE 1 = 1 ";

                if (IDPropriedade != null)
                {
                    oSQL.SQL += @" AND IDPROPRIEDADE = @IDPROPRIEDADE ";
                    oSQL.ParamByName["IDPROPRIEDADE"] = IDPropriedade;
                }

                return oSQL.OpenFirstOrDefault<Vinculoimobiliario>();
            }
        }

        /// <summary>
        /// Async counterpart of Get. The ID is not nullable here, so the IDVINCULOIMOBILIARIO
        /// filter is always applied.
        /// </summary>
        public async Task<Vinculoimobiliario> GetAsync(long IDVinculoImobiliario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDVinculoImobiliario);

                return await oSQL.OpenFirstOrDefaultAsync<Vinculoimobiliario>();
            }
        }

        /// <summary>
        /// No ID is passed to PreparaSQLGet, so the list holds every VINCULOIMOBILIARIO row.
        /// GetListAsync does the same asynchronously.
        /// </summary>
        public List<Vinculoimobiliario> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<Vinculoimobiliario>();
            }
        }

        public async Task<List<Vinculoimobiliario>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<Vinculoimobiliario>();
            }
        }

        /// <summary>
        /// Deletes by key through the base Remove, synchronously, whereas Salvar below is awaited.
        /// </summary>
        public void Remover(long IDVinculoImobiliario)
        {
            Remove(IDVinculoImobiliario);
        }

        public async Task Salvar(Vinculoimobiliario Vinculoimobiliario)
        {
            await base.SaveChangesAsync(Vinculoimobiliario);
        }

        /// <summary>
        /// Returns all links of one local. The VI alias passed to GetStringPersistableAttributes
        /// matches the alias in the FROM clause.
        /// </summary>
        public List<Vinculoimobiliario> GetListByIDLocal(long IDLocal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("VI") + @" FROM VINCULOIMOBILIARIO VI WHERE VI.IDLOCAL = @IDLOCAL";

                oSQL.ParamByName["IDLOCAL"] = IDLocal;

                return oSQL.Open<Vinculoimobiliario>();
            }
        }

        public async Task<List<Vinculoimobiliario>> GetListByIDLocalAsync(long IDLocal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("VI") + @" FROM VINCULOIMOBILIARIO VI WHERE VI.IDLOCAL = @IDLOCAL";

                oSQL.ParamByName["IDLOCAL"] = IDLocal;

                return await oSQL.OpenAsync<Vinculoimobiliario>();
            }
        }

        /// <summary>
        /// Unlike GetPorIDPropriedade, the property filter is always applied. If several links
        /// share the property, only the first returned row is mapped.
        /// </summary>
        public Vinculoimobiliario GetByIDPropriedade(long IDPropriedade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM VINCULOIMOBILIARIO
                           WHERE IDPROPRIEDADE = @IDPROPRIEDADE ";

                oSQL.ParamByName["IDPROPRIEDADE"] = IDPropriedade;

                return oSQL.OpenFirstOrDefault<Vinculoimobiliario>();
            }
        }

        public async Task<Vinculoimobiliario> GetByIDPropriedadeAsync(long IDPropriedade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM VINCULOIMOBILIARIO
                           WHERE IDPROPRIEDADE = @IDPROPRIEDADE ";

                oSQL.ParamByName["IDPROPRIEDADE"] = IDPropriedade;

                return await oSQL.OpenFirstOrDefaultAsync<Vinculoimobiliario>();
            }
        }

        public List<Vinculoimobiliario> GetVinculosImobiliariosByIDLocal(long[] IDsLocal)
        {
            // Null or empty input is replaced by a single 0 so the IN list never ends up empty,
            // since IN () would not be valid SQL. The IDs are joined into the text as numbers: {3,
            // 7} becomes IN (3, 7), and {} becomes IN (0).
            IDsLocal = IDsLocal == null || IDsLocal.Length == 0 ? new[] { Convert.ToInt64(0) } : IDsLocal;

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
              // ISPROPRIA is 1 when a POSSE row has an IDPOSSE equal to the link's
              // IDVINCULOIMOBILIARIO, and 0 otherwise. The LEFT JOIN keeps links that have no such
              // row.
              oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("VI") + @" , CASE WHEN PO.IDPOSSE IS NULL THEN 0 ELSE 1 END AS ISPROPRIA  
                              FROM VINCULOIMOBILIARIO VI 
                              LEFT JOIN POSSE PO ON PO.IDPOSSE = VI.IDVINCULOIMOBILIARIO
                              WHERE VI.IDLOCAL IN (" + string.Join(", ", IDsLocal) + ")";

                return oSQL.Open<Vinculoimobiliario>();
            }
        }

        /// <summary>
        /// Lists the CPF or CNPJ, property description, state registration, city, ERP key and
        /// coordinates for properties linked to a partner's local. The result can be narrowed by
        /// partner type or by a single partner, and the type filter wins when both are given.
        /// </summary>
        public List<ContainerExportaLocalizacao> GetLocalizacaoPropriedade(long? IDParceiro, long? IDTipoParceiro)
        {
            string whereFiltraParceiro = "";

            // A null IDTipoParceiro compares as not equal to 0 under lifted comparison, so it also
            // takes this branch; only an explicit 0 falls through to the partner check.
            if (IDTipoParceiro != 0)
            {
                whereFiltraParceiro = @"AND P.IDPARCEIRO IN(SELECT IDPARCEIRO FROM TIPOPARCEIRO T
				                                        INNER JOIN PARCEIROTIPOPARCEIRO PT ON PT.IDTIPOPARCEIRO = T.IDTIPOPARCEIRO WHERE T.CODIGO = @CODIGOTIPOPARCEIRO)";
            }
            else if (IDParceiro != 0)
                whereFiltraParceiro = @"AND P.IDPARCEIRO IN(@IDPARCEIRO)";
            else
                whereFiltraParceiro = "";

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                // TIPOPESSOA 1 reads CPF from PESSOAFISICA, and any other value reads CGC from
                // PESSOAJURIDICA, which is why both are LEFT JOINs. The chosen filter text is
                // spliced in at {0}.
                oSQL.SQL = string.Format(@"SELECT CASE P.TIPOPESSOA WHEN 1 THEN PF.CPF ELSE PJ.CGC END AS CPFCNPJ,
                              PP.DESCRICAO AS PROPRIEDADEDESCRICAO,
                              INSCRICAOESTADUAL,
                              C.DESCRICAO AS CIDADEDESCRICAO,
                              P.CHAVEERP AS CODIGOEXTERNO,
                              PP.LATITUDE,
                              PP.LONGITUDE
                              FROM VINCULOIMOBILIARIO VI
                              INNER JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                              INNER JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                              INNER JOIN PROPRIEDADE PP ON PP.IDPROPRIEDADE = VI.IDPROPRIEDADE
                              INNER JOIN CIDADE C ON C.IDCIDADE = PP.IDCIDADE
                              LEFT JOIN PESSOAFISICA PF ON P.IDPARCEIRO = PF.IDPESSOAFISICA
                              LEFT JOIN PESSOAJURIDICA PJ ON P.IDPARCEIRO = PJ.IDPESSOAJURIDICA
                              WHERE 1 = 1
                              {0}", whereFiltraParceiro);

                // Parameters are bound under the same conditions as the filter text, so each
                // placeholder gets a value and none is bound when no filter applies.
                if (IDTipoParceiro != 0)
                    oSQL.ParamByName["CODIGOTIPOPARCEIRO"] = IDTipoParceiro;
                else if (IDParceiro != 0)
                    oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return oSQL.Open<ContainerExportaLocalizacao>();
            }
        }

        /// <summary>
        /// Returns up to two rows: TOTAL sums AREACROQUI over all plots tied to the link, and
        /// CULTIVAVEL sums only plots with CULTIVAVEL = 1. Null areas count as 0. A local with null
        /// ATIVO counts as active and one with null ELIMINADO as not eliminated. For plots of 10,
        /// null and 5 where only the 5 is cultivable, TOTAL is 15 and CULTIVAVEL is 5. Each half
        /// aggregates without GROUP BY, so it yields a row even when no plot matches, with
        /// VALORAREA then null.
        /// </summary>
        public List<ContainerBuscaAreaVinculoImobiliario> GetValorAreaTotaleCultivavelPorCroqui(long iDVinculoImobiliario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = @"SELECT 'TOTAL' AS TIPOAREA,
		                            SUM (CASE 
		                                WHEN TALHAOFISICO.AREACROQUI IS NULL THEN 0
		                                ELSE TALHAOFISICO.AREACROQUI
	                                END ) AS VALORAREA
	                                FROM TALHAOFISICO
	                                INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON VITF.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO
	                                INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO
	                                INNER JOIN LOCAL ON LOCAL.IDLOCAL = VI.IDLOCAL
	                                INNER JOIN UNIDADEDEMEDIDA UM ON TALHAOFISICO.IDUNIDADEDEMEDIDA = UM.IDUNIDADEDEMEDIDA
	                            WHERE VI.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIOTOTAL
		                        AND COALESCE(LOCAL.ATIVO,1) = 1 
		                        AND COALESCE(LOCAL.ELIMINADO,0) = 0
                            UNION 
                            SELECT 'CULTIVAVEL' AS TIPOAREA,
		                            SUM (CASE 
		                                WHEN TALHAOFISICO.AREACROQUI IS NULL THEN 0
		                                ELSE TALHAOFISICO.AREACROQUI
	                                END ) AS VALORAREA
		                            FROM TALHAOFISICO
		                            INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON VITF.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO
		                            INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO
		                            INNER JOIN LOCAL ON LOCAL.IDLOCAL = VI.IDLOCAL
		                            INNER JOIN UNIDADEDEMEDIDA UM ON TALHAOFISICO.IDUNIDADEDEMEDIDA = UM.IDUNIDADEDEMEDIDA
		                        WHERE VI.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIOCULTIVAVEL
	                            AND TALHAOFISICO.CULTIVAVEL = 1
		                        AND COALESCE(LOCAL.ATIVO,1) = 1 
		                        AND COALESCE(LOCAL.ELIMINADO,0) = 0";

                // The same ID is bound under two names, one for each placeholder in the two halves
                // of the UNION.
                oSQL.ParamByName["IDVINCULOIMOBILIARIOTOTAL"] = iDVinculoImobiliario;
                oSQL.ParamByName["IDVINCULOIMOBILIARIOCULTIVAVEL"] = iDVinculoImobiliario;

                return oSQL.Open<ContainerBuscaAreaVinculoImobiliario>();
            }
        }
    }
}
