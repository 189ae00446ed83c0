/*
 * Reads and saves potential-client launch records (LANCAMENTOPOTENCIALCLIENTE) through ISQLQuery
 * objects that Contexto.Util creates on the DAO's TransactionDB, and builds two report grids that
 * compare planned potential with realised results. Each read method creates a query in a using
 * block, writes the SQL text, binds named parameters and maps the rows with Open or
 * OpenFirstOrDefault. The async variants take the same steps with the awaited calls. Both report
 * methods first turn optional arguments into SQL fragments or -1 sentinels, splice the fragments
 * into one SQL text with string.Format and then bind the sentinels, so the SQL's "= -1" tests
 * switch filters off. Several queries join the SP_USUARIOHIERARQUIA function on the responsible
 * user, so the rows returned depend on the user passed to it: the current Contexto user or the
 * consultant given to a report.
 */
using CRM.DAO.interfaces;
using CRM.DAO.dao;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using System.Linq;

namespace CRM.DAO
{
    /// <summary>
    /// The SELECT column lists come from the base class's GetStringPersistableAttributes, so the
    /// columns read are changed there rather than in these SQL strings.
    /// </summary>
    public class LancamentoPotencialClienteDAO : AbstractDAO<CRM.Entidades.entidades.LancamentoPotencialCliente>
    {
        /// <summary>
        /// Both arguments are optional and go straight to AbstractDAO; every query below is created
        /// on the TransactionDB kept by the base.
        /// </summary>
        public LancamentoPotencialClienteDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Loads one record by IDLANCAMENTOPOTENCIALCLIENTE.
        /// </summary>
        public CRM.Entidades.entidades.LancamentoPotencialCliente Get(long IDLancamentoPotencialCliente)
        {
            // The using block disposes the query when the method leaves, including when opening it
            // throws.
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM LANCAMENTOPOTENCIALCLIENTE
                                WHERE IDLANCAMENTOPOTENCIALCLIENTE = @IDLANCAMENTOPOTENCIALCLIENTE";

                // The ID is bound as a named parameter rather than concatenated into the text;
                // this key must match the @ name in the SQL.
                SQL.ParamByName["IDLANCAMENTOPOTENCIALCLIENTE"] = IDLancamentoPotencialCliente;

                // Only the first mapped row is returned, even if the filter matched more than one.
                return SQL.OpenFirstOrDefault<CRM.Entidades.entidades.LancamentoPotencialCliente>();
            }
        }
        /// <summary>
        /// Runs the same query as Get asynchronously.
        /// </summary>
        public async Task<CRM.Entidades.entidades.LancamentoPotencialCliente> GetAsync(long IDLancamentoPotencialCliente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM LANCAMENTOPOTENCIALCLIENTE
                                WHERE IDLANCAMENTOPOTENCIALCLIENTE = @IDLANCAMENTOPOTENCIALCLIENTE";

                oSQL.ParamByName["IDLANCAMENTOPOTENCIALCLIENTE"] = IDLancamentoPotencialCliente;

                // The await sits inside the using block, so the query is disposed only after the
                // read finishes; returning the task without awaiting it would dispose the query
                // while the read could still be running.
                return await oSQL.OpenFirstOrDefaultAsync<CRM.Entidades.entidades.LancamentoPotencialCliente>(false);
            }
        }

        /// <summary>
        /// Looks a record up by its CODIGO column instead of its ID; when several rows share a code
        /// only the first one read is returned, and no ORDER BY fixes which one that is.
        /// </summary>
        public CRM.Entidades.entidades.LancamentoPotencialCliente GetPorCodigo(string Codigo)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM LANCAMENTOPOTENCIALCLIENTE
                                WHERE CODIGO = @CODIGO";

                SQL.ParamByName["CODIGO"] = Codigo;

                return SQL.OpenFirstOrDefault<CRM.Entidades.entidades.LancamentoPotencialCliente>();
            }
        }
        /// <summary>
        /// Asynchronous twin of GetPorCodigo with the same SQL and parameter.
        /// </summary>
        public async Task<CRM.Entidades.entidades.LancamentoPotencialCliente> GetPorCodigoAsync(string Codigo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM LANCAMENTOPOTENCIALCLIENTE
                                WHERE CODIGO = @CODIGO";

                oSQL.ParamByName["CODIGO"] = Codigo;

                return await oSQL.OpenFirstOrDefaultAsync<CRM.Entidades.entidades.LancamentoPotencialCliente>(false);
            }
        }

        /// <summary>
        /// Lists records whose responsible user is in the hierarchy returned by
        /// SP_USUARIOHIERARQUIA for the current Contexto user, each with that responsible user's
        /// name in NOMEDORESPONSAVEL.
        /// </summary>
        public List<CRM.Entidades.entidades.LancamentoPotencialCliente> GetList(bool ApenasVigentes = false)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string vigencia = string.Empty;

                // With ApenasVigentes only records valid today are kept: COALESCE treats an empty
                // DATAFIMVIGENCIA as today, so a record with a past start date and no end date
                // stays in, while one whose start date is still ahead drops out.
                if (ApenasVigentes)
                {
                    vigencia = "AND CURRENT_DATE BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)";
                }

                // WHERE 1 = 1 lets the optional fragment begin with AND whether or not it is
                // empty; the LC alias ties the listed columns to the launch table now that USUARIO
                // and the hierarchy function are joined too, and DISTINCT removes repeated rows if
                // the function returns a user more than once.
                SQL.SQL = @"SELECT DISTINCT " + this.GetStringPersistableAttributes("LC") + @" , U.NOME AS NOMEDORESPONSAVEL
                                FROM LANCAMENTOPOTENCIALCLIENTE LC
                                    INNER JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO) UH on UH.IDUSUARIO = LC.IDUSUARIORESPONSAVEL
                                    INNER JOIN USUARIO U ON U.IDUSUARIO = LC.IDUSUARIORESPONSAVEL
                                WHERE 1 = 1
                                " + vigencia + ";";

               // The hierarchy root is the logged-in user from Contexto.Instance, not an argument
               // of this method.
               SQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return SQL.Open<CRM.Entidades.entidades.LancamentoPotencialCliente>();
            }
        }
        /// <summary>
        /// Returns the given consultant's other records: every row of that responsible user except
        /// the one whose ID is passed, so an ID that matches no row excludes nothing.
        /// </summary>
        public List<CRM.Entidades.entidades.LancamentoPotencialCliente> GetListPorConsultor(long IDConsultor, long IDLancamentoPotencialCliente)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM LANCAMENTOPOTENCIALCLIENTE
                                WHERE IDUSUARIORESPONSAVEL = @IDUSUARIOCONSULTOR AND IDLANCAMENTOPOTENCIALCLIENTE <> @IDLANCAMENTOPOTENCIALCLIENTE";

                SQL.ParamByName["IDUSUARIOCONSULTOR"] = IDConsultor;
                SQL.ParamByName["IDLANCAMENTOPOTENCIALCLIENTE"] = IDLancamentoPotencialCliente;

                return SQL.Open<CRM.Entidades.entidades.LancamentoPotencialCliente>();
            }
        }
        /// <summary>
        /// Asynchronous twin of GetListPorConsultor.
        /// </summary>
        public async Task<List<CRM.Entidades.entidades.LancamentoPotencialCliente>> GetListPorConsultorAsync(long IDConsultor, long IDLancamentoPotencialCliente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM LANCAMENTOPOTENCIALCLIENTE
                                WHERE IDUSUARIORESPONSAVEL = @IDUSUARIOCONSULTOR AND IDLANCAMENTOPOTENCIALCLIENTE <> @IDLANCAMENTOPOTENCIALCLIENTE";

                oSQL.ParamByName["IDUSUARIOCONSULTOR"] = IDConsultor;
                oSQL.ParamByName["IDLANCAMENTOPOTENCIALCLIENTE"] = IDLancamentoPotencialCliente;

                return await oSQL.OpenAsync<CRM.Entidades.entidades.LancamentoPotencialCliente>(false);
            }
        }

        /// <summary>
        /// Applies the same vigência filter as GetList, but reads the table directly, with no
        /// hierarchy join, no DISTINCT and no responsible name, so the result is not limited to the
        /// current user's hierarchy.
        /// </summary>
        public async Task<List<CRM.Entidades.entidades.LancamentoPotencialCliente>> GetListAsync(bool ApenasVigentes = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string vigencia = string.Empty;

                if (ApenasVigentes)
                {
                    vigencia = "AND CURRENT_DATE BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)";
                }

                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM LANCAMENTOPOTENCIALCLIENTE
                                WHERE 1 = 1
                                " + vigencia + ";";

                return await oSQL.OpenAsync<CRM.Entidades.entidades.LancamentoPotencialCliente>(false);
            }
        }

        /// <summary>
        /// Builds the receipt report per consultant, client and safra: kilograms received, those
        /// kilograms as a percentage of the planned potential, total cultivable area, potential in
        /// kg and number of visits. usuariosRelatorio must not be null because its Count is read,
        /// while listIDsSafra may be null or empty to mean all safras.
        /// </summary>
        public List<ContainerAcompanhamentoPotencialRecebimentoPorClienteDadosGrid> GetListGridRelatorioRecebimento(long? IDUsuarioConsultor, long? IDParceiro,
                                    List<long> listIDsSafra, LancamentoPotencialClienteStatus status,
                                    DateTime inicioVigencia, DateTime fimVigencia, List<long> usuariosRelatorio)
        {
            // A missing consultant or the -1 sentinel falls back to the logged-in user, who then
            // roots every SP_USUARIOHIERARQUIA call; a real consultant ID roots the hierarchy at
            // that consultant instead.
            long IDUsuario = IDUsuarioConsultor == null || IDUsuarioConsultor == -1 ? Contexto.Instance.IDUsuario : IDUsuarioConsultor.Value;

            // By default the consultant test switches itself off in SQL when @IDUSUARIOCONSULTOR
            // is -1; the fragment ends with AND because it is placed directly before the partner
            // condition of the WHERE clause.
            string filtroUsuario = " (@IDUSUARIOCONSULTOR = -1 OR LPC.IDUSUARIORESPONSAVEL = @IDUSUARIOCONSULTOR) AND ";

            // A non-empty usuariosRelatorio replaces that test, e.g. {5, 9} gives "
            // LPC.IDUSUARIORESPONSAVEL IN(5,9) AND "; an empty list keeps the default, so no empty
            // IN() is ever produced.
            if (usuariosRelatorio.Count > 0)
            {
                filtroUsuario = " LPC.IDUSUARIORESPONSAVEL IN(" + string.Join(",", usuariosRelatorio) + ") AND ";
            }


            string safras = string.Empty;

            // For safras {3, 4} the fragment is " AND SLPC.IDSAFRA IN(3,4)"; a null or empty list
            // leaves it blank and every safra passes.
            if(listIDsSafra != null && listIDsSafra.Count > 0)
            {
                safras = " AND SLPC.IDSAFRA IN(" + string.Join(",", listIDsSafra) + ")";
            }

            // In the SQL, KGSCARGA sums net load quantities per partner and safra received in the
            // date range, PARCEIROATENDIMENTO counts visits per partner and user that start or end
            // in the range, and TOTAL adds up area and area × POTENCIALRECEBIMENTO per partner,
            // safra and consultant for launches moved in the range.
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Placeholders: {0} is the partner-portfolio SQL from ParceiroDAO, which has to
                // open the WITH list since the text goes on with a comma and the next CTE; {1} and
                // {4} are the user filter, {2} and {5} the literal 0 for the status test, {3} and
                // {6} the safra filter. TOTAL and the outer query get the same filters, so each
                // grid row can join its own totals by partner, safra and consultant.
                SQL.SQL = string.Format(@"

                            {0}
                            , PARCEIROATENDIMENTO AS (
	                            SELECT A.IDPARCEIRO,A.IDUSUARIO, COUNT(A.IDATENDIMENTO) AS QTDATENDIMENTO FROM ATENDIMENTO A 
	                                WHERE A.IDUSUARIO IN (select IDUSUARIO from sp_usuariohierarquia(@IDUSUARIO))
	                                AND (A.IDPARCEIRO = @IDPARCEIRO 
					                    OR @IDPARCEIRO = -1)
	                                AND (DATE(A.DATAINICIO) BETWEEN @DATAINICIO AND @DATAFIM 
					                    OR DATE(A.DATAFIM) BETWEEN @DATAINICIO AND @DATAFIM)
	                                GROUP BY A.IDPARCEIRO,A.IDUSUARIO
                            ),
                            KGSCARGA AS (
				               SELECT P.IDPARCEIRO, CG.IDSAFRA, SUM(CG.QUANTIDADELIQUIDA) AS KGREALIZADO FROM CARGA CG
                                    INNER JOIN LOCAL L ON CG.IDLOCAL = L.IDLOCAL
                                    INNER JOIN PARCEIRO P ON L.IDPARCEIRO = P.IDPARCEIRO
	                                WHERE DATE(CG.DATARECEBIMENTO) BETWEEN  @DATAINICIO AND @DATAFIM
	                                GROUP BY P.IDPARCEIRO, CG.IDSAFRA
                            ),
		                    TOTAL AS (
			                    SELECT 
					                    DISTINCT    
						                    CLPC.IDPARCEIRO AS IDPARCEIRO,               
						                    LPC.IDUSUARIORESPONSAVEL AS IDCONSULTOR,   
						                    SLPC.IDSAFRA AS IDSAFRA,      
						                    SUM(SLPC.AREACULTIVAVEL) AS AREACULTIVAVEL,
						                    SUM(SLPC.AREACULTIVAVEL * PVRS.POTENCIALRECEBIMENTO) AS POTENCIALEMKG
					                    FROM LANCAMENTOPOTENCIALCLIENTE LPC
					                    INNER JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO) UH ON UH.IDUSUARIO = LPC.IDUSUARIORESPONSAVEL
					                    INNER JOIN CLIENTELANCAMENTOPOTENCIALCLIENTE CLPC ON LPC.IDLANCAMENTOPOTENCIALCLIENTE = CLPC.IDLANCAMENTOPOTENCIALCLIENTE
					                    INNER JOIN SAFRALANCAMENTOPOTENCIALCLIENTE SLPC ON SLPC.IDCLIENTELANCAMENTOPOTENCIALCLIENTE = CLPC.IDCLIENTELANCAMENTOPOTENCIALCLIENTE                        
					                    INNER JOIN POTENCIALVENDARECEBIMENTOSAFRA PVRS ON PVRS.IDSAFRA = SLPC.IDSAFRA
					                    WHERE {1} 
					                     (@IDPARCEIRO = -1 OR CLPC.IDPARCEIRO = @IDPARCEIRO)
                                        AND (@STATUS = {2} OR CLPC.STATUS = @STATUS)
                                        {3}
                                        AND (DATE(LPC.DATAMOVIMENTO) BETWEEN @DATAINICIO AND @DATAFIM)
					                    GROUP BY CLPC.IDPARCEIRO, SLPC.IDSAFRA, LPC.IDUSUARIORESPONSAVEL
		                    )

                            SELECT 
                                    DISTINCT    
                                        U.NOME AS CONSULTOR,                                        
                                        U.IDUSUARIO AS IDCONSULTOR,                                        
                                        P.NOME AS CLIENTE,                                                 
                                        S.DESCRICAO AS SAFRA,
                                        COALESCE(KC.KGREALIZADO, 0) AS KGREALIZADO,
					                    COALESCE((KC.KGREALIZADO / (SLPC.AREACULTIVAVEL * PVRS.POTENCIALRECEBIMENTO)) * 100, 0) AS POTENCIAL,
					                    COALESCE(TOTAL.AREACULTIVAVEL, 0) AS AREACULTIVAVEL,
					                    COALESCE(TOTAL.POTENCIALEMKG, 0) AS POTENCIALEMKG,
                                        COALESCE(PARCEIROATENDIMENTO.QTDATENDIMENTO, 0) AS QUANTIDADEVISITAS
                                    FROM LANCAMENTOPOTENCIALCLIENTE LPC
                                    INNER JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO) UH on UH.IDUSUARIO = LPC.IDUSUARIORESPONSAVEL
                                    INNER JOIN CLIENTELANCAMENTOPOTENCIALCLIENTE CLPC ON LPC.IDLANCAMENTOPOTENCIALCLIENTE = CLPC.IDLANCAMENTOPOTENCIALCLIENTE
                                    INNER JOIN SAFRALANCAMENTOPOTENCIALCLIENTE SLPC ON SLPC.IDCLIENTELANCAMENTOPOTENCIALCLIENTE = CLPC.IDCLIENTELANCAMENTOPOTENCIALCLIENTE                        
                                    INNER JOIN POTENCIALVENDARECEBIMENTOSAFRA PVRS ON PVRS.IDSAFRA = SLPC.IDSAFRA
                                    INNER JOIN PARCEIRO P ON P.IDPARCEIRO = CLPC.IDPARCEIRO
                                    INNER JOIN USUARIO U ON U.IDUSUARIO = LPC.IDUSUARIORESPONSAVEL
                                    LEFT JOIN USUARIOPARCEIRO UP ON U.IDUSUARIO = UP.IDUSUARIO
                                    LEFT JOIN KGSCARGA KC ON (KC.IDSAFRA = SLPC.IDSAFRA AND P.IDPARCEIRO = KC.IDPARCEIRO)
                                    INNER JOIN SAFRA S ON S.IDSAFRA = SLPC.IDSAFRA
                                    LEFT JOIN PARCEIROATENDIMENTO ON PARCEIROATENDIMENTO.IDPARCEIRO = CLPC.IDPARCEIRO AND U.IDUSUARIO = PARCEIROATENDIMENTO.IDUSUARIO
				                    LEFT JOIN TOTAL ON TOTAL.IDPARCEIRO = CLPC.IDPARCEIRO AND TOTAL.IDSAFRA = SLPC.IDSAFRA AND TOTAL.IDCONSULTOR = LPC.IDUSUARIORESPONSAVEL
                                    WHERE {4}
                                     (@IDPARCEIRO = -1 OR CLPC.IDPARCEIRO = @IDPARCEIRO)
                                    AND (@STATUS = {5} OR CLPC.STATUS = @STATUS)
                                    {6}
                                    AND SLPC.AREACULTIVAVEL != 0 AND PVRS.POTENCIALRECEBIMENTO != 0
                                   GROUP BY S.IDSAFRA, SLPC.IDSAFRALANCAMENTOPOTENCIALCLIENTE,  U.IDUSUARIO, P.IDPARCEIRO, KC.KGREALIZADO ,S.DESCRICAO,
                                    PVRS.IDPOTENCIALVENDARECEBIMENTOSAFRA, PARCEIROATENDIMENTO.QTDATENDIMENTO, TOTAL.AREACULTIVAVEL, TOTAL.POTENCIALEMKG
                                   ORDER BY U.NOME, P.NOME,S.DESCRICAO;",
                                    new CRM.DAO.dao.ParceiroDAO(null, null).GetSQLCarteiraParceirosPorUsuarios(new List<long> { IDUsuario }, ""),
                                    filtroUsuario, 0, safras, filtroUsuario, 0, safras);

                // IDUSUARIO receives the resolved user, while IDUSUARIOCONSULTOR keeps the raw
                // argument, so a null argument reaches the SQL as -1 and disables the consultant
                // test.
                SQL.ParamByName["IDUSUARIO"] = IDUsuario;
                SQL.ParamByName["IDUSUARIOCONSULTOR"] = IDUsuarioConsultor != null ? IDUsuarioConsultor : -1;
                // A null partner becomes -1, which the (@IDPARCEIRO = -1 OR ...) tests in the CTEs
                // and in the outer query read as all partners.
                SQL.ParamByName["IDPARCEIRO"] = IDParceiro != null ? IDParceiro : -1;
                // A status whose integer value is 0 removes the status filter, because the SQL
                // tests @STATUS against the literal 0, and so does no status at all.
                SQL.ParamByName["STATUS"] = (int?)status ?? 0;
                // The SQL cuts the stored dates to their date part with DATE(...) before the
                // BETWEEN test; the same range limits visits, loads and the launches summed in
                // TOTAL.
                SQL.ParamByName["DATAINICIO"] = inicioVigencia;
                SQL.ParamByName["DATAFIM"] = fimVigencia;

                // POTENCIAL is KGREALIZADO / (area × POTENCIALRECEBIMENTO) × 100; for example,
                // 1500 kg against 10 × 300 gives 50. The != 0 conditions keep the divisor from
                // being zero, and a partner with no loads gets null from the LEFT JOIN, which
                // COALESCE turns into 0.
                return SQL.Open<ContainerAcompanhamentoPotencialRecebimentoPorClienteDadosGrid>();
            }
        }
        /// <summary>
        /// Builds the sales report per consultant, client and safra: area and potential value (area
        /// × POTENCIALVENDA) from TOTAL, realised invoice value, visits and pending amounts. The
        /// argument rules match GetListGridRelatorioRecebimento, except that status may be null
        /// here.
        /// </summary>
        public List<ContainerAcompanhamentoPotencialVendaPorClienteDadosGrid> GetListGridRelatorioVenda(long? IDUsuarioConsultor, long? IDParceiro, List<long> ListIDSafra,
                                    LancamentoPotencialClienteStatus? status, DateTime inicioVigencia, DateTime fimVigencia, List<long> usuariosRelatorio)
        {

            // Same fallback as in the receipt report: null or -1 makes the logged-in user the root
            // of the hierarchy.
            long IDUsuario = IDUsuarioConsultor == null || IDUsuarioConsultor == -1 ? Contexto.Instance.IDUsuario : IDUsuarioConsultor.Value;

            string filtroUsuario = " (@IDUSUARIOCONSULTOR = -1 OR LPC.IDUSUARIORESPONSAVEL = @IDUSUARIOCONSULTOR) AND ";

            // As in the receipt report, an explicit list of responsible users replaces the
            // consultant test when usuariosRelatorio has entries.
            if (usuariosRelatorio.Count > 0)
            {
                filtroUsuario = " LPC.IDUSUARIORESPONSAVEL IN(" + string.Join(",", usuariosRelatorio) + ") AND ";
            }
            string safras = string.Empty;

            // Same safra fragment as in the receipt report.
            if (ListIDSafra != null && ListIDSafra.Count > 0)
            {
                safras = " AND SLPC.IDSAFRA IN(" + string.Join(",", ListIDSafra) + ")";
            }

            // In the SQL, LNF sums invoice values per partner, seller partner and safra dated in
            // the range, and the outer query counts them only where the seller is a partner linked
            // to the consultant through USUARIOPARCEIRO; PENDENTE sums
            // POTENCIALFATURAMENTOPENDENTE per partner and safra.
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Placeholders: {0} is the ParceiroDAO portfolio SQL that opens the WITH list, {1}
                // the user filter used inside TOTAL, {2} and {5} the literal 0 for the status
                // test, and {3} and {6} the safra filter on SLPC. {4} is the same filter with the
                // SLPC. prefix removed, because POTENCIALFATURAMENTOPENDENTE is read without an
                // alias; " AND SLPC.IDSAFRA IN(3,4)" becomes " AND IDSAFRA IN(3,4)".
                SQL.SQL = string.Format(
                            @"

                            {0}
                            , PARCEIROATENDIMENTO AS (
	                            SELECT A.IDPARCEIRO,A.IDUSUARIO, COUNT(A.IDATENDIMENTO) AS QTDATENDIMENTO FROM ATENDIMENTO A 
	                                WHERE A.IDUSUARIO IN (select IDUSUARIO from sp_usuariohierarquia(@IDUSUARIO, 0, 0))
	                                AND (A.IDPARCEIRO = @IDPARCEIRO 
					                    OR @IDPARCEIRO = -1)
	                                AND (DATE(A.DATAINICIO) BETWEEN @DATAINICIO AND @DATAFIM 
					                    OR DATE(A.DATAFIM) BETWEEN @DATAINICIO AND @DATAFIM)
	                                GROUP BY A.IDPARCEIRO, A.IDUSUARIO
                            ),
                            LNF AS (
				                SELECT P.IDPARCEIRO, LNF.IDPARCEIROVENDEDOR, LNF.IDSAFRA, SUM(LNF.VALOR) AS VALOR FROM LOCALNOTAFISCAL LNF 
                                    INNER JOIN LOCAL L ON LNF.IDLOCAL = L.IDLOCAL
                                    INNER JOIN PARCEIRO P ON L.IDPARCEIRO = P.IDPARCEIRO
	                                WHERE DATE(LNF.DATA) BETWEEN @DATAINICIO AND @DATAFIM
	                                GROUP BY P.IDPARCEIRO, LNF.IDPARCEIROVENDEDOR, LNF.IDSAFRA
                            ),

							TOTAL AS (
							
								SELECT DISTINCT                         
									CLPC.IDPARCEIRO AS IDPARCEIRO,               
									LPC.IDUSUARIORESPONSAVEL AS IDCONSULTOR,   
									SLPC.IDSAFRA AS IDSAFRA,      
									SUM(SLPC.AREACULTIVAVEL) AS AREACULTIVAVEL,
									SUM((SLPC.AREACULTIVAVEL) * (PVRS.POTENCIALVENDA)) AS RSPOTENCIAL
								FROM LANCAMENTOPOTENCIALCLIENTE LPC
								INNER JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO, 0, 0) UH ON UH.IDUSUARIO = LPC.IDUSUARIORESPONSAVEL
								INNER JOIN CLIENTELANCAMENTOPOTENCIALCLIENTE CLPC ON LPC.IDLANCAMENTOPOTENCIALCLIENTE = CLPC.IDLANCAMENTOPOTENCIALCLIENTE
								INNER JOIN SAFRALANCAMENTOPOTENCIALCLIENTE SLPC ON SLPC.IDCLIENTELANCAMENTOPOTENCIALCLIENTE = CLPC.IDCLIENTELANCAMENTOPOTENCIALCLIENTE                        
								INNER JOIN POTENCIALVENDARECEBIMENTOSAFRA PVRS ON PVRS.IDSAFRA = SLPC.IDSAFRA
								INNER JOIN PARCEIRO P ON P.IDPARCEIRO = CLPC.IDPARCEIRO
								INNER JOIN USUARIO U ON U.IDUSUARIO = LPC.IDUSUARIORESPONSAVEL
								INNER JOIN SAFRA S ON S.IDSAFRA = SLPC.IDSAFRA 
								WHERE 
                                    {1}
                                    (@IDPARCEIRO = -1 OR CLPC.IDPARCEIRO = @IDPARCEIRO)
                                    AND (@STATUS = {2} OR CLPC.STATUS = @STATUS)
                                    {3}
									AND SLPC.AREACULTIVAVEL != 0 AND PVRS.POTENCIALRECEBIMENTO != 0
                                    AND DATE(LPC.DATAMOVIMENTO) BETWEEN @DATAINICIO AND @DATAFIM
								GROUP BY CLPC.IDPARCEIRO, SLPC.IDSAFRA, LPC.IDUSUARIORESPONSAVEL
							),

                            PENDENTE AS (
                                SELECT
	                                SUM(PENDENTE) AS RSPENDENTE,
                                    IDPARCEIRO,
                                    IDSAFRA
                                 FROM POTENCIALFATURAMENTOPENDENTE 
                                 WHERE 
                                    (@IDPARCEIRO = -1 OR IDPARCEIRO = @IDPARCEIRO)
                                    {4}
                                GROUP BY IDPARCEIRO, IDSAFRA

                            )

                            SELECT 
                                        DISTINCT
                                        U.NOME AS CONSULTOR,                                        
                                        LPC.IDUSUARIORESPONSAVEL AS IDCONSULTOR,   
                                        CLPC.IDPARCEIRO AS IDPARCEIRO,
                                        SLPC.IDSAFRA AS IDSAFRA,                                     
                                        P.NOME AS CLIENTE,                                                 
                                        S.DESCRICAO AS SAFRA,
                                        COALESCE(T.AREACULTIVAVEL, 0) AS AREACULTIVAVEL,
                                        COALESCE(T.RSPOTENCIAL, 0) AS RSPOTENCIAL,
                                        COALESCE(SUM(LNF.VALOR), 0) AS RSREALIZADO,
                                        COALESCE(PARCEIROATENDIMENTO.QTDATENDIMENTO, 0) AS QUANTIDADEVISITAS,
                                        COALESCE(PENDENTE.RSPENDENTE, 0) AS RSPENDENTE
                                    FROM LANCAMENTOPOTENCIALCLIENTE LPC
                                    INNER JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO, 0, 0) UH on UH.IDUSUARIO = LPC.IDUSUARIORESPONSAVEL
                                    INNER JOIN CLIENTELANCAMENTOPOTENCIALCLIENTE CLPC ON LPC.IDLANCAMENTOPOTENCIALCLIENTE = CLPC.IDLANCAMENTOPOTENCIALCLIENTE
                                    INNER JOIN SAFRALANCAMENTOPOTENCIALCLIENTE SLPC ON SLPC.IDCLIENTELANCAMENTOPOTENCIALCLIENTE = CLPC.IDCLIENTELANCAMENTOPOTENCIALCLIENTE                        
                                    INNER JOIN POTENCIALVENDARECEBIMENTOSAFRA PVRS ON PVRS.IDSAFRA = SLPC.IDSAFRA
									LEFT JOIN TOTAL T ON T.IDSAFRA = PVRS.IDSAFRA AND T.IDPARCEIRO = CLPC.IDPARCEIRO AND T.IDCONSULTOR = LPC.IDUSUARIORESPONSAVEL
                                    INNER JOIN PARCEIRO P ON P.IDPARCEIRO = CLPC.IDPARCEIRO
                                    INNER JOIN USUARIO U ON U.IDUSUARIO = LPC.IDUSUARIORESPONSAVEL
                                    LEFT JOIN USUARIOPARCEIRO UP ON U.IDUSUARIO = UP.IDUSUARIO
                                    LEFT JOIN LNF ON (LNF.IDSAFRA = SLPC.IDSAFRA AND LNF.IDPARCEIROVENDEDOR = UP.IDPARCEIRO AND P.IDPARCEIRO = LNF.IDPARCEIRO)
                                    INNER JOIN SAFRA S ON S.IDSAFRA = SLPC.IDSAFRA
                                    LEFT JOIN PARCEIROATENDIMENTO ON PARCEIROATENDIMENTO.IDPARCEIRO = CLPC.IDPARCEIRO AND U.IDUSUARIO = PARCEIROATENDIMENTO.IDUSUARIO
                                    LEFT JOIN PENDENTE ON PENDENTE.IDSAFRA = SLPC.IDSAFRA AND PENDENTE.IDPARCEIRO = CLPC.IDPARCEIRO
                                    WHERE
                                    (@IDPARCEIRO = -1 OR CLPC.IDPARCEIRO = @IDPARCEIRO)
                                    AND (@STATUS = {5} OR CLPC.STATUS = @STATUS)
                                    {6}
									AND SLPC.AREACULTIVAVEL != 0 AND PVRS.POTENCIALRECEBIMENTO != 0
                                    AND PVRS.POTENCIALRECEBIMENTO != 0
                                     GROUP BY S.IDSAFRA, SLPC.IDSAFRALANCAMENTOPOTENCIALCLIENTE, U.NOME, LPC.IDUSUARIORESPONSAVEL, P.NOME, S.DESCRICAO, SLPC.IDSAFRA, CLPC.IDPARCEIRO, PVRS.IDPOTENCIALVENDARECEBIMENTOSAFRA ,PARCEIROATENDIMENTO.QTDATENDIMENTO, T.AREACULTIVAVEL, T.RSPOTENCIAL, PENDENTE.RSPENDENTE
                                     ORDER BY U.NOME, P.NOME,S.DESCRICAO", 
                                    new ParceiroDAO(null, null).GetSQLCarteiraParceirosPorUsuarios(new List<long> { IDUsuario }, ""), filtroUsuario, 
                                    0, safras, safras.Replace("SLPC.", ""), 0, safras);

                // Parameters are bound as in the receipt report: the resolved user roots the
                // hierarchy, and a null consultant or partner becomes -1, which disables that
                // filter.
                SQL.ParamByName["IDUSUARIO"] = IDUsuario;
                SQL.ParamByName["IDUSUARIOCONSULTOR"] = IDUsuarioConsultor != null ? IDUsuarioConsultor : -1;
                SQL.ParamByName["IDPARCEIRO"] = IDParceiro != null ? IDParceiro : -1;
                // As in the receipt report, a status whose integer value is 0 removes the status
                // filter, and so does no status at all.
                SQL.ParamByName["STATUS"] = (int?)status ?? 0;
                SQL.ParamByName["DATAINICIO"] = inicioVigencia;
                SQL.ParamByName["DATAFIM"] = fimVigencia;

                return SQL.Open<ContainerAcompanhamentoPotencialVendaPorClienteDadosGrid>();
            }
        }

        /// <summary>
        /// Delegates to the base class's SaveChanges and makes no checks of its own.
        /// </summary>
        public void Salvar(CRM.Entidades.entidades.LancamentoPotencialCliente LancamentoPotencialCliente)
        {
            this.SaveChanges(LancamentoPotencialCliente);
        }
        /// <summary>
        /// Asynchronous form of Salvar through SaveChangesAsync.
        /// </summary>
        public async Task SalvarAsync(CRM.Entidades.entidades.LancamentoPotencialCliente LancamentoPotencialCliente)
        {
            await this.SaveChangesAsync(LancamentoPotencialCliente);
        }

        /// <summary>
        /// Tells whether the responsible user already has an active record (ATIVO = 1); when a
        /// record is being edited, passing its own ID keeps it from being counted against itself.
        /// </summary>
        public bool ExisteRegistroAtivoDoMesmoResponsavel(long IDUsuarioResponsavel, long? IDLancamentoPotencialCliente = null)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string adicional = string.Empty;

                // The exclusion clause and its parameter are added together, so with no ID the SQL
                // contains no @IDLANCAMENTOPOTENCIALCLIENTE to bind.
                if (IDLancamentoPotencialCliente.HasValue)
                {
                    adicional = "AND LPC.IDLANCAMENTOPOTENCIALCLIENTE != @IDLANCAMENTOPOTENCIALCLIENTE";
                    SQL.ParamByName["IDLANCAMENTOPOTENCIALCLIENTE"] = IDLancamentoPotencialCliente;
                }

                SQL.SQL = @"SELECT 
                                LPC.ATIVO
                            FROM LANCAMENTOPOTENCIALCLIENTE LPC
                                WHERE LPC.ATIVO = 1
                                AND LPC.IDUSUARIORESPONSAVEL = @IDUSUARIORESPONSAVEL
                                " + adicional;

                SQL.ParamByName["IDUSUARIORESPONSAVEL"] = IDUsuarioResponsavel;

                // Every row returned has ATIVO = 1, so any match maps to true; with no rows, LINQ
                // FirstOrDefault gives false.
                return SQL.Open<bool>().FirstOrDefault();
            }
        }
    }
}
