/*
 * Reads and writes indicator targets through the inherited generic DAO. Each query method opens
 * its own ISQLQuery on the DAO's TransactionDB inside a using block, sets the SQL text, binds
 * named values through ParamByName and maps the rows with Open or OpenAsync. Saving stamps
 * registration data from Contexto.Instance before the base class stores the entity. The lookups
 * find other targets that are current now and share a branch or metric, and VerificaMetaKPI picks
 * the one target that applies to the logged-in user's mobile profile.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class MetaPorIndicadorDAO : AbstractDAO<MetaPorIndicador>
    {
        public MetaPorIndicadorDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public async Task<MetaPorIndicador> GetAsync(long ID)
        {
            return await GetGenericAsync(ID, null, null);
        }
        /// <summary>
        /// Date, user and business group are filled from the session only on the branch where
        /// GetGenericExists returns false; otherwise the entity's existing values reach
        /// SaveChangesAsync as they are.
        /// </summary>
        public async Task SalvarAsync(MetaPorIndicador MetaPorIndicador)
        {
            if (!GetGenericExists(MetaPorIndicador))
            {
                MetaPorIndicador.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                MetaPorIndicador.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                MetaPorIndicador.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
            }
            await SaveChangesAsync(MetaPorIndicador);
        }

        /// <summary>
        /// The group comes from the argument, not from the session.
        /// </summary>
        public List<MetaPorIndicador> GetListaMetaPorIndicador(long IDGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // VIGENTE is true when now lies between start and end, inclusive. A null end
                // becomes now itself, so an open-ended target that has started counts as current.
                // Example: start yesterday with a null end gives yesterday..now, which holds;
                // start tomorrow gives false.
                oSQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes("M")},
                                CURRENT_TIMESTAMP BETWEEN DATETIME(M.DATAINICIOVIGENCIA) AND COALESCE(M.DATAFIMVIGENCIA, CURRENT_TIMESTAMP) AS VIGENTE
                               FROM METAPORINDICADOR M
                               WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
                return oSQL.Open<MetaPorIndicador>();
            }
        }
        /// <summary>
        /// Same columns and VIGENTE flag as GetListaMetaPorIndicador, but with no WHERE clause, so
        /// targets of every business group come back.
        /// </summary>
        public async Task<List<MetaPorIndicador>> GetListaMetaPorIndicadorAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes("M")},
                                CURRENT_TIMESTAMP BETWEEN DATETIME(M.DATAINICIOVIGENCIA) AND COALESCE(M.DATAFIMVIGENCIA, CURRENT_TIMESTAMP) AS VIGENTE
                               FROM METAPORINDICADOR M";
                return await oSQL.OpenAsync<MetaPorIndicador>(false);
            }
        }
        public List<ContainerBuscaMetasPorIndicadores> GetMetasPorIndicadores(ContainerBuscaMetasPorIndicadoresParam ContainerBuscaMetasPorIndicadoresParam)
        {
            string join = string.Empty;
            // The branch table is joined only when a branch is asked for, because the F.IDFILIAL
            // condition added below uses its alias F; both IDFilial checks must stay in step or
            // the SQL names an unknown alias.
            if (ContainerBuscaMetasPorIndicadoresParam.IDFilial != null)
            { join = "LEFT JOIN metaporindicadorfilial F ON M.idmetaporindicador = F.idmetaporindicador "; }
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The indicator column is returned under the name INDICADORENUM rather than
                // INDICADOR.
                oSQL.SQL = @"SELECT M.IDMETAPORINDICADOR,
                                     M.CODIGO, M.DESCRICAO, M.DATAINICIOVIGENCIA, M.DATAFIMVIGENCIA, M.INDICADOR AS INDICADORENUM 
	                                 FROM METAPORINDICADOR M
                             " + join + @"
                              WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
                if (ContainerBuscaMetasPorIndicadoresParam.IDFilial != null)
                {
                    oSQL.SQL += " AND F.IDFILIAL = @IDFILIAL";
                    oSQL.ParamByName["IDFILIAL"] = ContainerBuscaMetasPorIndicadoresParam.IDFilial;
                }
                // The group filter always takes Contexto.Instance.IDGrupoEmpresarial; nothing in
                // the parameter object changes it.
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<ContainerBuscaMetasPorIndicadores>();
            }
        }

        public void Excluir(long IDMetaPorIndicador)
        {
            Remove(IDMetaPorIndicador);
        }

        /// <summary>
        /// Splits a comma-separated list into numbered parameter name/value pairs, trimming spaces
        /// and then single quotes from each item. Example: prefix METRICA and "'3', 5" give
        /// METRICA0 = "3" and METRICA1 = "5". Values stay strings, and an empty item between two
        /// commas becomes an empty value.
        /// </summary>
        private static List<KeyValuePair<string, string>> GetParametrosIn(string prefixo, string valores)
        {
            var parametros = new List<KeyValuePair<string, string>>();
            string[] itens = valores.Split(',');
            for (int i = 0; i < itens.Length; i++)
            {
                parametros.Add(new KeyValuePair<string, string>(prefixo + i, itens[i].Trim().Trim('\'')));
            }
            return parametros;
        }

        /// <summary>
        /// Returns the IDs of other targets of the same group and indicator that are current now
        /// and, when the comma-separated lists are given, share a branch whose link is itself
        /// current, or share a metric. Excluding IDMetaPorIndicador keeps a target from matching
        /// itself.
        /// </summary>
        public async Task<List<MetaPorIndicador>> GetListaMetaPorIndicadorPorFilialVigenteAsync(long IDMetaPorIndicador, string IDFilial, string IdMetrica, long Indicador, long IDGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var parametros = new List<KeyValuePair<string, string>>();
                // From here on IDFilial holds the SQL fragment. When it is null or empty it stays
                // that way and adds nothing to the WHERE clause, which also drops the branch
                // validity checks.
                if (!string.IsNullOrEmpty(IDFilial))
                {
                    var parametrosFilial = GetParametrosIn("IDFILIAL", IDFilial);
                    parametros.AddRange(parametrosFilial);
                    IDFilial = @" AND F.IDFILIAL IN(" + string.Join(",", parametrosFilial.Select(p => "@" + p.Key)) + @") 
                                  AND F.DATAINICIOVIGENCIA <= CURRENT_TIMESTAMP
                                  AND(F.DATAFIMVIGENCIA IS NULL OR F.DATAFIMVIGENCIA >= CURRENT_TIMESTAMP)";
                }
                if (!string.IsNullOrEmpty(IdMetrica))
                {
                    var parametrosMetrica = GetParametrosIn("METRICA", IdMetrica);
                    parametros.AddRange(parametrosMetrica);
                    IdMetrica = @" AND MIF.METRICA IN(" + string.Join(",", parametrosMetrica.Select(p => "@" + p.Key)) + @")";
                }
                // The numeric arguments are written into the text, while branch and metric values
                // go in as the @IDFILIALn and @METRICAn parameters bound below. Only the ID is
                // selected, and with no DISTINCT an ID can repeat once per matching branch and
                // metric row.
                oSQL.SQL =
                 $@"SELECT
                                M.IDMETAPORINDICADOR
                               FROM METAPORINDICADOR M
                               LEFT JOIN METAPORINDICADORFILIAL F ON F.IDMETAPORINDICADOR = M.IDMETAPORINDICADOR 
                               LEFT JOIN METAPORINDICADORMETRICA MIF ON MIF.IDMETAPORINDICADOR = M.IDMETAPORINDICADOR
                               WHERE M.IDMETAPORINDICADOR <> {IDMetaPorIndicador}
                               AND M.IDGRUPOEMPRESARIAL = {IDGrupoEmpresarial}
                               AND M.DATAINICIOVIGENCIA <= CURRENT_TIMESTAMP
                               AND (M.DATAFIMVIGENCIA IS NULL OR M.DATAFIMVIGENCIA >= CURRENT_TIMESTAMP)
                               {IDFilial}
                               {IdMetrica}
                               AND M.INDICADOR  = {Indicador}";
                foreach (var parametro in parametros)
                {
                    oSQL.ParamByName[parametro.Key] = parametro.Value;
                }
                return await oSQL.OpenAsync<MetaPorIndicador>(false);
            }
        }
        /// <summary>
        /// Finds other current targets of the group that have no branch link at all. After the left
        /// join a missing link shows up as F.IDFILIAL IS NULL. An empty metric list drops the
        /// metric filter. Like the branch query, this one filters by indicator.
        /// </summary>
        public async Task<List<MetaPorIndicador>> GetMetaPorIndicadorCadastradaSemFilialAsync(long IDMetaPorIndicador, string IdMetrica, long Indicador, long IDGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var parametrosMetrica = new List<KeyValuePair<string, string>>();
                // When IdMetrica is null, the concatenation into the SQL below treats it as empty,
                // so the parameter list stays empty and the binding loop does nothing.
                if (!string.IsNullOrEmpty(IdMetrica))
                {
                    parametrosMetrica = GetParametrosIn("METRICA", IdMetrica);
                    IdMetrica = @" AND MIF.METRICA IN(" + string.Join(",", parametrosMetrica.Select(p => "@" + p.Key)) + @")";
                }
                oSQL.SQL =
                    @"SELECT
                                M.IDMETAPORINDICADOR
                               FROM METAPORINDICADOR M
                               LEFT JOIN METAPORINDICADORFILIAL F ON F.IDMETAPORINDICADOR = M.IDMETAPORINDICADOR 
                               LEFT JOIN METAPORINDICADORMETRICA MIF ON MIF.IDMETAPORINDICADOR = M.IDMETAPORINDICADOR
                               WHERE M.DATAINICIOVIGENCIA <= CURRENT_TIMESTAMP
                               AND (M.DATAFIMVIGENCIA IS NULL OR M.DATAFIMVIGENCIA >= CURRENT_TIMESTAMP)
                               AND  F.IDFILIAL IS NULL                          
                               AND  M.IDMETAPORINDICADOR <> @IDMETAPORINDICADOR
                               " + IdMetrica + @"
                               AND  M.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                               AND  M.INDICADOR = @INDICADOR";
                // Here the scalar filters are bound as parameters rather than written into the SQL
                // text.
                oSQL.ParamByName["IDMETAPORINDICADOR"] = IDMetaPorIndicador;
                oSQL.ParamByName["INDICADOR"] = Indicador;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
                foreach (var parametro in parametrosMetrica)
                {
                    oSQL.ParamByName[parametro.Key] = parametro.Value;
                }
                    return await oSQL.OpenAsync<MetaPorIndicador>(false);
            }
        }

        /// <summary>
        /// Finds the target for one indicator, metric, partner rule, format and target type within
        /// the given planning values. A row is kept only when the target and metric are valid
        /// today, the profile has no user or the session user, and the profile is one of that
        /// user's current mobile ('M') profiles at the session branch. IDFilial then chooses among
        /// the rows.
        /// </summary>
        public MetaPorIndicador VerificaMetaKPI(IndicadorMeta IndicadorMeta, List<PlanejamentoMeta> planejamentoMeta, RegraParceiroMetrica regraParceiroMetrica, IndicadorMetrica indicadorMetrica, FormatoMeta formatoMeta, TipoMeta tipoMeta,long IDFilial = -1)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // FILIALVIGENTE replaces missing branch dates with 0001-01-01 and 9999-12-31. A
                // row with no branch link, where both dates are null after the left join, is
                // therefore flagged current.
                oSQL.SQL = $@"
                SELECT MI.*, MIF.IDFILIAL,
                    (CURRENT_TIMESTAMP BETWEEN DATETIME(COALESCE(MIF.DATAINICIOVIGENCIA, DATE('0001-01-01'))) AND DATETIME(COALESCE(MIF.DATAFIMVIGENCIA, DATE('9999-12-31')))) AS FILIALVIGENTE,
                    MIMPD.DADOSDAMETA, MIM.PLANEJAMENTO FROM METAPORINDICADOR MI 
                LEFT JOIN METAPORINDICADORFILIAL MIF ON MIF.IDMETAPORINDICADOR = MI.IDMETAPORINDICADOR
                LEFT JOIN METAPORINDICADORMETRICA MIM ON MIM.IDMETAPORINDICADOR = MI.IDMETAPORINDICADOR
                LEFT JOIN METAPORINDICADORMETRICAPERFIL MIMP ON MIMP.IDMETAPORINDICADORMETRICA = MIM.IDMETAPORINDICADORMETRICA
                LEFT JOIN METAPORINDICADORMETRICAPERFILDEFINICAO MIMPD ON MIMPD.IDMETAPORINDICADORMETRICAPERFIL = MIMP.IDMETAPORINDICADORMETRICAPERFIL 
                    WHERE CURRENT_DATE BETWEEN DATE(MI.DATAINICIOVIGENCIA) AND COALESCE(DATE(MI.DATAFIMVIGENCIA), DATE('9999-12-31')) 
                    AND CURRENT_DATE BETWEEN DATE(SUBSTR(MIM.DATAINICIOVIGENCIA, 0, 11)) AND COALESCE(DATE(SUBSTR(MIM.DATAFIMVIGENCIA, 0, 11)), DATE('9999-12-31'))
                    AND MI.INDICADOR = {(int)IndicadorMeta}
                    AND MIM.PLANEJAMENTO IN ({string.Join(",", planejamentoMeta.ConvertAll(x=>(int)x))})
				    AND MIM.REGRAPARAPARCEIRO = {(int)regraParceiroMetrica}
				    AND MIM.METRICA = {(int)indicadorMetrica}
                    AND MIMPD.FORMATO = {(int)formatoMeta}
                    AND MIMP.TIPOMETA = {(int)tipoMeta}
                    AND (MIMP.IDUSUARIO IS NULL OR MIMP.IDUSUARIO = {Contexto.Instance.IDUsuario})
                    AND MIMP.IDPERFILACESSOMOVEL IN 
			                                (
				                                SELECT PUFW.IDPERFILACESSOWEB FROM PERFILUSUARIOFILIALWEB PUFW
				                                INNER JOIN PERFILACESSOWEB PAW ON PAW.IDPERFILACESSOWEB =  PUFW.IDPERFILACESSOWEB
				                                WHERE IDUSUARIO = {Contexto.Instance.IDUsuario} 
				                                AND CURRENT_DATE BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, DATE('9999-12-31')) 
				                                AND PAW.AMBIENTE = 'M'
				                                AND IDFILIAL = {Contexto.Instance.IDFilial}
			                                )";
                var result = oSQL.Open<MetaPorIndicador>();
                if (result.Count == 0)
                {
                    return null;
                }
                // Among rows whose branch link is current, return the first that names the
                // requested branch or has none. The comparison is on text, so the default -1
                // matches only unlinked rows. Example: rows A (branch 7) and B (no branch);
                // IDFilial 7 returns A, IDFilial 8 returns B.
                foreach (var item in result.Where(x => x.FilialVigente))
                {
                    if (item.IDFilial == IDFilial.ToString() || string.IsNullOrEmpty(item.IDFilial))
                    {
                        return item;
                    }
                }
                // If current branch rows exist but none fits, the target belongs only to other
                // branches and null is returned. The first row comes back only when every branch
                // link has lapsed.
                if (result.Where(x => x.FilialVigente).ToList().Count > 0)
                {
                    return null;
                }
                return result.FirstOrDefault();
            }
        }
    }
}
