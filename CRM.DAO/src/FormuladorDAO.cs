/*
 * Reads and writes formulation records through the generic DAO base, and builds the SQL that lists
 * the current user's formulations and breaks one computed formula down by nutrient and by raw
 * material. Each list query has a Prepara method that fills the SQL text and named parameters of
 * an ISQLQuery. A sync and an async wrapper take a query from Contexto.Util on the instance's
 * TransactionDB, call that preparer, then map the rows to entities. Saving stamps the creation
 * time and user from Contexto.Instance only on records the base does not find yet. The
 * codification lookup builds its WHERE clause from the selected result values instead of from
 * parameters.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class FormuladorDAO : AbstractDAO<Formulador>
    {
        /// <summary>
        /// Static, so one value is shared by every instance of this DAO; no method in this class
        /// reads or writes it.
        /// </summary>
        public static Formulador Formulado;

        public FormuladorDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Hides the base Get with the generic lookup of a formulation by its key; GetAsync below
        /// does the same, awaiting the base.
        /// </summary>
        public new Formulador Get(long ID) => base.GetGeneric(ID);

        public new async Task<Formulador> GetAsync(long ID) => await base.GetGenericAsync(ID);

        public void Salvar(Formulador Formulador)
        {
            // Only a record the base does not find yet gets the current time and user, so saving
            // an existing formulation keeps its original stamp and author.
            if (!base.GetGenericExists(Formulador))
            {
                Formulador.DataHora = Contexto.Instance.DataHoraAtual;
                Formulador.IDUsuario = Contexto.Instance.IDUsuario;
            }

            base.SaveChanges(Formulador);
        }

        /// <summary>
        /// Same stamping rule as Salvar, with the write awaited through the base's async save.
        /// </summary>
        public new async Task SalvarAsync(Formulador Formulador)
        {
            if (!base.GetGenericExists(Formulador))
            {
                Formulador.DataHora = Contexto.Instance.DataHoraAtual;
                Formulador.IDUsuario = Contexto.Instance.IDUsuario;
            }

            await base.SaveChangesAsync(Formulador);
        }

        /// <summary>
        /// Deletes by key through the base, without touching the formula or calculation rows here.
        /// </summary>
        public void Excluir(long IDFormulador) => base.Remove(IDFormulador);

        #region GETFORMULADOS

        /// <summary>
        /// Which filters get appended depends only on tipoBusca and on whether each nullable has a
        /// value. Direta keeps formulations that have a partner. DiretaPorParceiro keeps the given
        /// partner's formulations, plus partnerless ones in the given city, and suppresses the
        /// separate city and partner filters. Any other type adds a city or partner equality only
        /// when that value is given. For example, DiretaPorParceiro with city 5 and partner 9
        /// returns rows with partner 9, or with no partner and city 5. A date keeps only rows whose
        /// DATAHORA falls on the same calendar day.
        /// </summary>
        public static void PreparaSQLGetFormulados(ISQLQuery oSQL, long? IDCidade, long? IDParceiro,
            DateTime? data, TipoBuscaFormulador tipoBusca)
        {
            // The inner joins to FORMULADOR_FORMULA and FILIAL, together with SELECIONADA = 1,
            // mean a formulation appears only through a selected formula, with a null flag
            // counting as not selected. Each such formula row adds its branch, its id as IDFORMULA
            // and its codification. Partner and local are left joins, so formulations without them
            // still appear, with LOCAL and ENDERECO coalesced to empty text. Rows come newest
            // first.
            oSQL.SQL = @"SELECT FORM.IDFORMULADOR,
                                   FORM.IDUSUARIO,
                                   FORM.IDCIDADE,
                                   FORM.IDPARCEIRO,
                                   FORM.IDLOCAL,
                                   FORM.IDEMBALAGEM,
                                   EM.DESCRICAO AS EMBALAGEM,
                                   FORM.IDLINHAPRODUTO,
                                   LP.DESCRICAO AS LINHAPRODUTO,
                                   FORM.DATAHORA,
                                   FORM.FORMULACAO,
                                   FORM.TIPOFRETE,
                                   FORM.AGRICOLA,
                                   CID.DESCRICAO || ' - ' || UF.SIGLA AS CIDADE,
                                   PAR.NOME AS PARCEIRO,
                                   COALESCE(LOC.DESCRICAO, '') AS LOCAL,
                                   COALESCE(LOC.ENDERECO, '') AS ENDERECO,
                                   FF.IDFILIAL,
                                   LF.DESCRICAO AS FILIAL,
                                   FF.IDFORMULADOR_FORMULA AS IDFORMULA,
                                   FF.CODIFICACAO AS CODIFICACAO
                              FROM FORMULADOR FORM
                             INNER JOIN CIDADE CID ON CID.IDCIDADE = FORM.IDCIDADE
                             INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = CID.IDUNIDADEFEDERATIVA
                              LEFT JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = FORM.IDPARCEIRO
                              LEFT JOIN LOCAL LOC ON LOC.IDLOCAL = FORM.IDLOCAL
                             INNER JOIN EMBALAGEM EM ON EM.IDEMBALAGEM = FORM.IDEMBALAGEM
                             INNER JOIN LINHAPRODUTO LP ON LP.IDLINHAPRODUTO = FORM.IDLINHAPRODUTO
                             INNER JOIN FORMULADOR_FORMULA FF ON FF.IDFORMULADOR = FORM.IDFORMULADOR
                             INNER JOIN FILIAL ON FILIAL.IDFILIAL = FF.IDFILIAL
                             INNER JOIN LOCAL LF ON LF.IDLOCAL = FILIAL.IDLOCAL
                             WHERE FORM.IDUSUARIO = @IDUSUARIO
                               AND COALESCE(FF.SELECIONADA, 0) = 1
                               " + (tipoBusca == TipoBuscaFormulador.Direta ? " AND FORM.IDPARCEIRO IS NOT NULL " : "") + @"
                               " + (tipoBusca == TipoBuscaFormulador.DiretaPorParceiro ? " AND (FORM.IDPARCEIRO = @IDPARCEIRO OR (FORM.IDPARCEIRO IS NULL AND FORM.IDCIDADE = @IDCIDADE)) " : "") + @"
                               " + (tipoBusca != TipoBuscaFormulador.DiretaPorParceiro && IDCidade.HasValue ? " AND FORM.IDCIDADE = @IDCIDADE " : "") + @"
                               " + (tipoBusca != TipoBuscaFormulador.DiretaPorParceiro && IDParceiro.HasValue ? " AND FORM.IDPARCEIRO = @IDPARCEIRO " : "") + @"
                               " + (data.HasValue ? " AND DATE(FORM.DATAHORA) =  DATE(@DATA)" : "") + @"
                             ORDER BY FORM.DATAHORA DESC";

            // The user filter always takes the logged-in user from the context, never a caller
            // value. The other three parameters are set whether or not their placeholder was
            // appended.
            oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
            oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
            oSQL.ParamByName["IDCIDADE"] = IDCidade;
            oSQL.ParamByName["DATA"] = data;
        }

        public List<Formulador> GetFormulados(long? IDCidade, long? IDParceiro, DateTime? data, TipoBuscaFormulador tipoBusca)
        {
            // DiretaPorParceiro puts both @IDPARCEIRO and @IDCIDADE into its filter, so both
            // values are checked before any query is built. Missing either one throws
            // ArgumentException.
            if (tipoBusca == TipoBuscaFormulador.DiretaPorParceiro)
            {
                if (!IDCidade.HasValue || !IDParceiro.HasValue)
                {
                    throw new ArgumentException("Dados para pesquisa inválidos!");
                }
            }

            // The query is disposed when the using block ends, after Open has already turned the
            // rows into a list.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFormulados(oSQL, IDCidade, IDParceiro, data, tipoBusca);
                return oSQL.Open<Formulador>();
            }
        }

        /// <summary>
        /// Async twin of GetFormulados, with the same validation and the same SQL.
        /// </summary>
        public async Task<List<Formulador>> GetFormuladosAsync(long? IDCidade, long? IDParceiro, DateTime? data, TipoBuscaFormulador tipoBusca)
        {
            if (tipoBusca == TipoBuscaFormulador.DiretaPorParceiro)
            {
                if (!IDCidade.HasValue || !IDParceiro.HasValue)
                {
                    throw new ArgumentException("Dados para pesquisa inválidos!");
                }
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFormulados(oSQL, IDCidade, IDParceiro, data, tipoBusca);
                return await oSQL.OpenAsync<Formulador>();
            }
        }

        #endregion

        #region GETRESULTADO

        #region GETRESULTADOPORNUTRIENTE

        /// <summary>
        /// Adds up FORMULADO over all calculation rows of one formula, grouped by nutrient and
        /// required value. DIFERENCA is that sum minus the requirement, with a null requirement
        /// counted as 0. For example, rows of 3 and 4.5 for a nutrient requiring 8 give FORMULADO
        /// 7.5 and DIFERENCA -0.5. The sort uses positions 2 and 3, so reordering the SELECT list
        /// changes the order.
        /// </summary>
        private static void PreparaSQLGetResultadoPorNutriente(long IDFormulador_Formula, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT FORMULADOR_CALCULONUTRIENTE.NUTRIENTE,
                                FORMULADOR_CALCULONUTRIENTE.REQUISITADO,
                                SUM(FORMULADOR_CALCULONUTRIENTE.FORMULADO) AS FORMULADO,
                                SUM(FORMULADOR_CALCULONUTRIENTE.FORMULADO) - COALESCE(FORMULADOR_CALCULONUTRIENTE.REQUISITADO, 0) AS DIFERENCA
                           FROM FORMULADOR_CALCULONUTRIENTE
                          INNER JOIN FORMULADOR_CALCULO ON FORMULADOR_CALCULO.IDFORMULADOR_CALCULO = FORMULADOR_CALCULONUTRIENTE.IDFORMULADOR_CALCULO
                          INNER JOIN FORMULADOR_FORMULA ON FORMULADOR_FORMULA.IDFORMULADOR_FORMULA = FORMULADOR_CALCULO.IDFORMULADOR_FORMULA
                          WHERE FORMULADOR_FORMULA.IDFORMULADOR_FORMULA = @IDFORMULADOR_FORMULA
                          GROUP BY FORMULADOR_CALCULONUTRIENTE.NUTRIENTE, FORMULADOR_CALCULONUTRIENTE.REQUISITADO
                          ORDER BY 2 DESC, 3 DESC";

            oSQL.ParamByName["IDFORMULADOR_FORMULA"] = IDFormulador_Formula;
        }

        /// <summary>
        /// Sync wrapper that maps each grouped row to a ResultadoPorNutriente; the async version
        /// below differs only in awaiting OpenAsync.
        /// </summary>
        public List<ResultadoPorNutriente> GetResultadoPorNutriente(long IDFormulador_Formula)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetResultadoPorNutriente(IDFormulador_Formula, oSQL);
                return oSQL.Open<ResultadoPorNutriente>();
            }
        }

        public async Task<List<ResultadoPorNutriente>> GetResultadoPorNutrienteAsync(long IDFormulador_Formula)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetResultadoPorNutriente(IDFormulador_Formula, oSQL);
                return await oSQL.OpenAsync<ResultadoPorNutriente>();
            }
        }
        #endregion

        #region GETRESULTADOPORMATERIAPRIMA

        /// <summary>
        /// Lists every calculation row of the formula with its product and product line, without
        /// aggregating, so a product used in two rows shows twice. Rows are sorted by material
        /// description, descending, by column position.
        /// </summary>
        private static void PreparaSQLGetResultadoPorMateriaPrima(long IDFormulador_Formula, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT PRO.DESCRICAO AS MATERIAPRIMA,
                                LP.DESCRICAO AS LINHAPRODUTO,
                                FC.QTDMATERIAPRIMA AS QUANTIDADE
                           FROM FORMULADOR_CALCULO FC
                          INNER JOIN PRODUTO PRO ON PRO.IDPRODUTO = FC.IDPRODUTO
                          INNER JOIN LINHAPRODUTO LP ON LP.IDLINHAPRODUTO = PRO.IDLINHAPRODUTO
                          WHERE FC.IDFORMULADOR_FORMULA = @IDFORMULADOR_FORMULA
                          ORDER BY 1 DESC";

            oSQL.ParamByName["IDFORMULADOR_FORMULA"] = IDFormulador_Formula;
        }

        /// <summary>
        /// Wrappers mapping those rows to ResultadoPorMateriaPrima, in sync and async form.
        /// </summary>
        public List<ResultadoPorMateriaPrima> GetResultadoPorMateriaPrima(long IDFormulador_Formula)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetResultadoPorMateriaPrima(IDFormulador_Formula, oSQL);
                return oSQL.Open<ResultadoPorMateriaPrima>();
            }
        }

        public async Task<List<ResultadoPorMateriaPrima>> GetResultadoPorMateriaPrimaAsync(long IDFormulador_Formula)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetResultadoPorMateriaPrima(IDFormulador_Formula, oSQL);
                return await oSQL.OpenAsync<ResultadoPorMateriaPrima>();
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Looks for the codification whose item set matches the selected values exactly. The
        /// subquery keeps codifications with exactly N items, and the outer HAVING requires N of
        /// their items to satisfy one of the conditions. For example, three selected values match
        /// only a three-item codification whose three items each meet one condition. The result is
        /// the first match, or the default when none matches.
        /// </summary>
        public TabelaCodificacao GetCodigoCadastroCodificacao(OrdemResultado[] nutrientesSelecionados)
        {
            // The string form of each OrdemResultado is joined with OR and used verbatim as the
            // WHERE clause, so each element's text must be a condition over the joined tables.
            var nutri = string.Join(" OR ", nutrientesSelecionados.AsEnumerable());
            // Codification items are matched on PERCENTUAL, so every QUANTIDADE in the joined
            // conditions is rewritten to it.
            nutri = nutri.Replace("QUANTIDADE", "PERCENTUAL");

            var sql = string.Format(@"SELECT CD.IDCODIFICACAO AS IDCODIFICACAO,
                            CD.CODIGO AS CODIGO
                       FROM CODIFICACAOITEM CI
                      INNER JOIN (SELECT IDCODIFICACAO 
                                    FROM CODIFICACAOITEM
                                   GROUP BY IDCODIFICACAO
                                  HAVING COUNT(IDCODIFICACAO) = {0}) AUX ON AUX.IDCODIFICACAO = CI.IDCODIFICACAO
                      INNER JOIN CODIFICACAO CD ON CD.IDCODIFICACAO = CI.IDCODIFICACAO
                      WHERE {1}
                      GROUP BY CD.IDCODIFICACAO, CD.CODIGO
                     HAVING COUNT(CD.CODIGO) = {2}", nutrientesSelecionados.Length, nutri, nutrientesSelecionados.Length);
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = sql;
                return oSQL.OpenFirstOrDefault<TabelaCodificacao>();
            }
        }
    }
}
