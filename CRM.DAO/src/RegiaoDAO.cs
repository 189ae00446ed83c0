/*
 * Reads Regiao rows by building SQL text on a query object from Contexto.Util.SQLQueryNewInstance,
 * setting named parameters, and mapping results with Open, OpenAsync or OpenFirstOrDefaultAsync.
 * Most queries keep only rows whose validity window contains CURRENT_DATE, and COALESCE turns a
 * null end date into an open-ended window. Several methods read the current user or business group
 * from Contexto.Instance, so their results depend on that shared session state rather than on
 * their arguments alone. Each method creates its own query object inside a using, and all but one
 * pass this.TransactionDB so the read runs inside the caller's transaction.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Region data access built on AbstractDAO&lt;Regiao&gt;, which supplies key lookups
    /// (GetGeneric, GetGenericAsync) and the column list (GetStringPersistableAttributes, called
    /// with or without a table alias).
    /// </summary>
    public class RegiaoDAO : AbstractDAO<Regiao>
    {

        /// <summary>
        /// Construtor de inicialização do sistema.
        /// </summary>
        public RegiaoDAO(ITransactionDB TransactionDB = null, CRM.DAO.DralaTraController Controller = null) 
            : base(TransactionDB, Controller)
        {
        }

        #region #Get sincronizado

        public Regiao Get(long IDRegiao)
        {
               
            // Primary-key lookup delegated to the base class, with no validity-date filter.
            return GetGeneric(IDRegiao);
        }

        /// <summary>
        /// Returns regions whose IDREGIAO is in the list, whatever their validity dates. The ids
        /// are joined with commas straight into the IN clause, so [3, 7] becomes IN(3,7), and an
        /// empty list becomes IN(), so callers need to pass at least one id.
        /// </summary>
        public List<Regiao> GetListByListIDRegiao(List<long> ListIDRegiao)
        {
            using var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB);
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
	                            FROM REGIAO 	
                                WHERE IDREGIAO IN(" + string.Join(",", ListIDRegiao) + ")";

            return oSQL.Open<Regiao>();
        }

        #endregion

        #region #Get async

        /// <summary>
        /// Obtém o objeto pela chave primária.
        /// </summary>
        public async Task<Regiao> GetAsync(long IDRegiao)
        {
            return await GetGenericAsync(IDRegiao);
        }

        /// <summary>
        /// Finds a restricted region (RESTRITO = 1) linked to the given local through REGIAOLOCAL,
        /// where both the region and the link are valid today. If several rows match, only the
        /// first one read is returned; if none match, the default value for Regiao is returned.
        /// </summary>
        public async Task<Regiao> GetRegiaoRestritaPorLocalAsync(long IdLocal)
        {
            using var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB);
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("R") + @"
	                            FROM REGIAO R		                             
	                           INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO 
                                 AND (CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE))
	                           WHERE (CURRENT_DATE BETWEEN R.DATAINICIOVIGENCIA AND COALESCE(R.DATAFIMVIGENCIA, CURRENT_DATE))	 
                                 AND R.RESTRITO = 1
	                             AND RL.IDLOCAL = @IDLOCAL;";
            oSQL.ParamByName["IDLOCAL"] = IdLocal;


            return await oSQL.OpenFirstOrDefaultAsync<Regiao>(false);
        }

        #endregion #Get async

        /// <summary>
        /// Lists today's valid regions of the current business group and flags as _DESTAQUE those
        /// linked through REGIAOLOCAL to an active local. When IDParceiro is not -1, only locals of
        /// that partner count. The CTE's first branch gives linked regions ID_REGIAO_SUGESTAO =
        /// their own id. The second branch gives every other valid region 0, so each region appears
        /// in exactly one branch. Example: with partner 5, a region linked only to another
        /// partner's local lands in the second branch and is not highlighted.
        /// </summary>
        public List<Regiao> GetRegiaoAtiva(long IDParceiro, string q = " ")
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                string StrFiltroParceiro = string.Empty;
                // -1 means no partner filter, so the first branch keeps regions linked to any
                // active local.
                if (IDParceiro != -1)
                {
                    StrFiltroParceiro = string.Format(@" AND P.IDPARCEIRO = {0}", IDParceiro);
                }
                string StrFiltroRegion = string.Empty;
                // The default q is a single space, which IsNullOrWhiteSpace treats as blank, so
                // calling without q adds no name filter.
                if (!string.IsNullOrWhiteSpace(q))
                {
                    StrFiltroRegion = " AND R.NOME ILIKE @NOME";
                }

                // Format slots: {0} is the partner clause for the first branch; {1} is the raw
                // partner id used in the subquery, where "{1} = -1" makes the test true for every
                // partner; {2} is the session's business group; {3} is the optional name clause.
                // The final SELECT turns a nonzero ID_REGIAO_SUGESTAO into true and orders
                // highlighted regions first, then by name.
                oSQL.SQL = string.Format(@" WITH SUGESTAO_REGIAO AS (
                                SELECT DISTINCT
                                        R.IDREGIAO,
                                        R.NOME,
                                        RL.IDREGIAO AS ID_REGIAO_SUGESTAO
                                    FROM REGIAO R
                                        INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO=R.IDREGIAO
                                        INNER JOIN LOCAL L ON L.IDLOCAL=RL.IDLOCAL
                                        INNER JOIN PARCEIRO P ON L.IDPARCEIRO=P.IDPARCEIRO 
                                    WHERE CURRENT_DATE BETWEEN R.DATAINICIOVIGENCIA AND COALESCE(R.DATAFIMVIGENCIA, CURRENT_DATE)
                                    AND CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                    AND L.ATIVO=1
                                   {0} 
                                    UNION
                                    SELECT DISTINCT
                                    R.IDREGIAO,
                                    R.NOME,
                                    0 AS ID_REGIAO_SUGESTAO
                                FROM REGIAO R
                                WHERE CURRENT_DATE BETWEEN R.DATAINICIOVIGENCIA AND COALESCE(R.DATAFIMVIGENCIA,CURRENT_DATE)
                                AND R.IDREGIAO NOT IN (
                                    SELECT 
                                    DISTINCT R.IDREGIAO
                                    FROM REGIAO R
                                    INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO=R.IDREGIAO
                                    INNER JOIN LOCAL L ON L.IDLOCAL=RL.IDLOCAL
                                    WHERE CURRENT_DATE BETWEEN R.DATAINICIOVIGENCIA AND COALESCE(R.DATAFIMVIGENCIA, CURRENT_DATE)
                                    AND CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                    AND L.ATIVO=1
                                    AND (L.IDPARCEIRO={1} OR {1} = -1)))
                                SELECT 
                                DISTINCT SR.IDREGIAO,
                                SR.NOME,
                                COALESCE(SR.ID_REGIAO_SUGESTAO, 0) <> 0 AS _DESTAQUE
                                FROM SUGESTAO_REGIAO SR
	                            INNER JOIN REGIAO R ON R.IDREGIAO=SR.IDREGIAO
	                            WHERE R.IDGRUPOEMPRESARIAL = {2}
                                {3}
                                ORDER BY _DESTAQUE DESC, SR.NOME ASC",
                        StrFiltroParceiro, IDParceiro, Contexto.Instance.IDGrupoEmpresarial, StrFiltroRegion);

                // Uses the same test that added the ILIKE clause, so @NOME is bound exactly when
                // the SQL references it. The text is wrapped for a case-insensitive substring
                // match, so q = "sul" binds "%sul%".
                if (!string.IsNullOrWhiteSpace(q))
                {
                    oSQL.ParamByName["NOME"] = "%" + q + "%";
                }

                ///Executa o SQL String build com os respectivos parâmetros e retorna uma coleção de objetos com o tipo especificado.
                return oSQL.Open<Regiao>();
            }
        }

        /// <summary>
        /// Returns regions assigned to the user through USUARIOREGIAO, where both the region and
        /// the assignment are valid today, limited to AREAATUACAO = 1. The start dates are not
        /// passed through COALESCE, so a row with a null start date fails the BETWEEN test and is
        /// left out.
        /// </summary>
        public List<Regiao> GetVigentesPorIDUsuarioAreaAtuacao(long IDUsuario)
        {
            // This query object is created without this.TransactionDB, unlike the other methods
            // here.
            using var oSQL = Contexto.Util.SQLQueryNewInstance();
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("R") + @"
	                            FROM REGIAO R		                             
	                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                 AND (CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
	                           WHERE (CURRENT_DATE BETWEEN R.DATAINICIOVIGENCIA AND COALESCE(R.DATAFIMVIGENCIA, CURRENT_DATE))	 
	                             AND UR.IDUSUARIO = @IDUSUARIO
                                 AND R.AREAATUACAO = 1";
            
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

            return oSQL.Open<Regiao>();
        }

        /// <summary>
        /// Returns regional regions (REGIONAL = 1) of branches attached to the user set through
        /// USUARIOFILIAL. Both the company and the region must belong to the session's business
        /// group, the branch's local must be active, the user-branch link must be valid today, and
        /// the region-branch link must not have passed its DATATERMINO.
        /// </summary>
        public async Task<List<Regiao>> GetRegionais_SeletorOportunidadeAsync(long? IDUsuario, bool isAdministrador)
        {
            using var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB);
            // A given IDUsuario becomes a one-id IN list. When it is null, the list is a subquery
            // of active users returned by SP_USUARIOHIERARQUIA for the session user, with
            // isAdministrador passed as 1 or 0. A null ATIVO counts as active.
            string StrUsuario = (IDUsuario != null) ? IDUsuario.ToString() : $@"SELECT DISTINCT U.IDUSUARIO
                                                                                                      FROM USUARIO U
                                                                                                      INNER JOIN SP_USUARIOHIERARQUIA({ Contexto.Instance.IDUsuario }, { (isAdministrador ? 1 : 0) }) UH ON UH.IDUSUARIO = U.IDUSUARIO
                                                                                                     WHERE COALESCE(U.ATIVO, 1) = 1
                                                                                                       AND (U.IDUSUARIO = { Contexto.Instance.IDUsuario } OR UH.IDUSUARIO IS NOT NULL)";

            oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("REG") + @"
                                FROM REGIAOFILIAL RFI
                               INNER JOIN REGIAO REG ON REG.IDREGIAO = RFI.IDREGIAO
                               INNER JOIN FILIAL FIL ON FIL.IDFILIAL = RFI.IDFILIAL
                               INNER JOIN USUARIOFILIAL UF ON UF.IDFILIAL = FIL.IDFILIAL
                               INNER JOIN LOCAL LOC ON LOC.IDLOCAL = FIL.IDLOCAL
                               INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = FIL.IDPARCEIRO
                               INNER JOIN EMPRESA EMP ON EMP.IDPARCEIRO = PAR.IDPARCEIRO
                               WHERE 1 = 1 
                                 AND UF.IDUSUARIO IN (" + StrUsuario + @")
                                 AND EMP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                                 AND REG.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                                 AND LOC.ATIVO = 1
                                 AND REG.REGIONAL = 1
                                 AND CURRENT_DATE BETWEEN DATE(COALESCE(UF.DATAINICIOVIGENCIA, CURRENT_DATE)) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                 AND CURRENT_DATE <= COALESCE(RFI.DATATERMINO, CURRENT_DATE)";

            // @IDGRUPOEMPRESARIAL appears twice in the SQL but is bound once here.
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

            return await oSQL.OpenAsync<Regiao>();
        }

        /// <summary>
        /// Returns regions linked to any branch of the session's business group whose local is
        /// active and whose link has not ended, keeping only regions that have a CHAVEERP. It
        /// applies no user filter.
        /// </summary>
        public async Task<List<Regiao>> GetRegionais_SeletorEmailFertilizantesAsync()
        {
            using var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB);
            oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("REG") + @"
                                FROM REGIAOFILIAL FRE
                               INNER JOIN REGIAO REG ON REG.IDREGIAO = FRE.IDREGIAO
                               INNER JOIN FILIAL FIL ON FIL.IDFILIAL = FRE.IDFILIAL
                               INNER JOIN LOCAL LOC ON LOC.IDLOCAL = FIL.IDLOCAL
                               INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = FIL.IDPARCEIRO
                               INNER JOIN EMPRESA EMP ON EMP.IDPARCEIRO = PAR.IDPARCEIRO
                               WHERE 1 = 1 
                                 AND EMP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                                 AND REG.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                                 AND LOC.ATIVO = 1
                                 AND CURRENT_DATE <= COALESCE(FRE.DATATERMINO, CURRENT_DATE)
                                 AND REG.CHAVEERP IS NOT NULL";

            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
            return await oSQL.OpenAsync<Regiao>();
        }

        /// <summary>
        /// Returns regions together with a rule code that tells which lookup produced them. Code 1
        /// means the current user's regions linked to the city through CIDADEREGIAO. Code 2 means
        /// the user's regions tied to neither a city nor a branch. Code 3 means nothing was found,
        /// with an empty list. Example: IdCidade null skips the city step; a fallback that finds
        /// two rows returns (list, 2), and one that finds none returns (empty list, 3).
        /// </summary>
        public async Task<Tuple<List<Regiao>, int>> GetRegioesAsync(long? IdCidade, bool contextoAndroid = false)
        {
            using var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB);
            // Starts as 3 and stays there unless one of the two queries returns rows.
            int regra = 3;
            if (IdCidade != null && IdCidade != -1)
            {
                var condicaoAndroid = "";
                // In the Android context, only city links with ENVIAPARCEIROS = 1 count.
                if (contextoAndroid)
                {
                    condicaoAndroid = " AND CR.ENVIAPARCEIROS = 1";
                }

                oSQL.SQL = @"SELECT DISTINCT
                                R.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL,
                                R.IDREGIAO AS IDREGIAO,
                                R.CODIGO AS CODIGO,
                                R.NOME AS NOME,
                                R.AREAABRANGENCIA AS AREAABRANGENCIA,
                                R.CHAVEERP AS CHAVEERP,
                                R.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA,
                                R.DATAFIMVIGENCIA AS DATAFIMVIGENCIA,
                                R.RESTRITO AS RESTRITO,
                                R.IDUSUARIO AS IDUSUARIO,
                                R.REGIONAL AS REGIONAL
                                FROM REGIAO R
                                    INNER JOIN usuarioregiao UR ON (R.IDREGIAO = UR.IDREGIAO)
                                    INNER JOIN cidaderegiao CR ON (R.IDREGIAO = CR.IDREGIAO)
                                WHERE CURRENT_DATE BETWEEN COALESCE(R.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(R.DATAFIMVIGENCIA, CURRENT_DATE)
                                    AND CURRENT_DATE BETWEEN COALESCE(CR.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                    AND UR.IDUSUARIO = @IDUSUARIO
                                    AND CR.IDCIDADE = @IDCIDADE
                                    " + condicaoAndroid + @"";

                // The user comes from the session, not from a method argument.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDCIDADE"] = IdCidade;

                var enderecoRegioes = await oSQL.OpenAsync<Regiao>();
                // A non-empty city match ends the method here, so the fallback below runs only
                // when the city step is skipped or returns nothing.
                if (enderecoRegioes.Count > 0)
                {
                    regra = 1;
                    return new Tuple<List<Regiao>, int>(enderecoRegioes, regra);
                }
            }

            // The fallback overwrites the SQL text on the same query object and sets IDUSUARIO
            // again before reopening it.
            oSQL.SQL = @"SELECT DISTINCT
                            R.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL,
                            R.IDREGIAO AS IDREGIAO,
                            R.CODIGO AS CODIGO,
                            R.NOME AS NOME,
                            R.AREAABRANGENCIA AS AREAABRANGENCIA,
                            R.CHAVEERP AS CHAVEERP,
                            R.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA,
                            R.DATAFIMVIGENCIA AS DATAFIMVIGENCIA,
                            R.RESTRITO AS RESTRITO,
                            R.IDUSUARIO AS IDUSUARIO,
                            R.REGIONAL AS REGIONAL
                            FROM REGIAO R INNER JOIN USUARIOREGIAO UR ON (R.IDREGIAO = UR.IDREGIAO)
                                        WHERE CURRENT_DATE BETWEEN COALESCE(R.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(R.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND UR.IDUSUARIO = @IDUSUARIO
                                        AND NOT EXISTS (SELECT cr.idregiao FROM cidaderegiao cr WHERE r.idregiao = cr.idregiao)
			                            AND NOT EXISTS (SELECT rf.idregiao FROM regiaofilial rf WHERE r.idregiao = rf.idregiao)";

            oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

            var regioes = await oSQL.OpenAsync<Regiao>();
            if (regioes.Count > 0)
            {
                regra = 2;
            }

            return new Tuple<List<Regiao>, int>(regioes, regra);
        }

        /// <summary>
        /// Same user lookup as the area-of-activity query above, but without the AREAATUACAO
        /// filter, and it runs inside this.TransactionDB.
        /// </summary>
        public List<Regiao> GetVigentesPorIDUsuario(long IDUsuario)
        {
            using var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB);
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("R") + @"
	                            FROM REGIAO R		                             
	                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                 AND (CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
	                           WHERE (CURRENT_DATE BETWEEN R.DATAINICIOVIGENCIA AND COALESCE(R.DATAFIMVIGENCIA, CURRENT_DATE))	 
	                             AND UR.IDUSUARIO = @IDUSUARIO;";
            
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

            return oSQL.Open<Regiao>();
        }

        /// <summary>
        /// Returns today's valid regions assigned to any of the given users. DISTINCT keeps a
        /// region shared by several users to one row. The ids are joined into the IN clause, so an
        /// empty list becomes IN().
        /// </summary>
        public async Task<List<Regiao>> GetVigentesPorUsuariosAsync(List<long> IDUsuarios)
        {
            using var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB);
            oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("R") + @"
	                            FROM REGIAO R		                             
	                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                 AND (CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
	                           WHERE (CURRENT_DATE BETWEEN R.DATAINICIOVIGENCIA AND COALESCE(R.DATAFIMVIGENCIA, CURRENT_DATE))	 
	                             AND UR.IDUSUARIO IN (" + string.Join(",", IDUsuarios) + ")";

            return await oSQL.OpenAsync<Regiao>();
        }
    }
}
