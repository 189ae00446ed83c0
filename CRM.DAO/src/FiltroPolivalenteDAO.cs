/*
 * Stores, lists and deletes saved multi-criteria partner searches, and builds the SQL that runs
 * them. GetResultadoFiltro fixes a base partner source and base joins, then hands them to
 * ClausulasBuscaParceiroFiltroPolivalente. That method folds each filter into the attribute, join,
 * WHERE and WITH strings and binds parameters on the same ISQLQuery. The final statement can join
 * a live search with partners already saved for the filter in FILTROPOLIVALENTERESULTADO, ordered
 * by application date.
 */
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class FiltroPolivalenteDAO : AbstractDAO<FiltroPolivalente>
    {
        public FiltroPolivalenteDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<FiltroPolivalente> GetAsync(long IDFiltroPolivalente)
        {
            return await base.GetGenericAsync(IDFiltroPolivalente);
        }
        public FiltroPolivalente Get(long IDFiltroPolivalente)
        {
            return base.GetGeneric(IDFiltroPolivalente);
        }

        /// <summary>
        /// Matches q anywhere in DESCRICAO, ignoring case; for example, "ab" becomes the parameter
        /// "%AB%". q must not be null, because ToUpper is called on it.
        /// </summary>
        public List<FiltroPolivalente> GetList(string q)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                            FROM FILTROPOLIVALENTE 
                        WHERE UPPER(DESCRICAO) LIKE @Q ";
                oSQL.ParamByName["Q"] = "%" + q.ToUpper() + "%";
                return oSQL.Open<FiltroPolivalente>();
            }
        }

        public async Task SalvarAsync(FiltroPolivalente FiltroPolivalente)
        {
            await base.SaveChangesAsync(FiltroPolivalente);
        }

        public void Excluir(long IDFiltroPolivalente)
        {
            base.Remove(IDFiltroPolivalente);
        }

        /// <summary>
        /// Runs the search for the given filters and grid options, leaving out the partner ids the
        /// caller already has. ApenasResultadosSalvos skips the live part, and a non-null
        /// IDFiltroPolivalente adds that filter's saved rows. With both off the statement is only
        /// the ORDER BY.
        /// </summary>
        public List<ContainerFiltropolivalenteBuscaParceiro> GetResultadoFiltro(List<FiltroPolivalenteFiltros> Filtros, ContainerFiltroPolivalenteOpcoesGrid OpcoesMarcadas, bool ApenasResultadosSalvos, long? IDFiltroPolivalente, long?[] idsParceirosJaListados)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // A null list becomes {-1} so that the NOT IN below still gets a list. An
                // explicitly empty array fails the Length check and adds no exclusion.
                if (idsParceirosJaListados == null)
                    idsParceirosJaListados = new long?[] { -1 };
                string WithCarteiraParceiros = "";
                string Atributos = " P.IDPARCEIRO ";
                // Derived table aliased P that merges individuals and companies, each carrying one
                // phone column named TELEFONE. DefineAtributosFiltroPolivalente relies on this
                // when it selects P.TELEFONE.
                string Joins = $@"
                        (
                            SELECT DISTINCT  P.*, PFC.CELULAR AS TELEFONE FROM PARCEIRO P    
                            INNER JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO
                            LEFT JOIN PESSOAFISICACOMPLEMENTAR PFC ON PFC.IDPESSOAFISICA = PF.IDPESSOAFISICA 
                            UNION
                            SELECT DISTINCT  P.*, PJ.NUMEROCELULAR AS TELEFONE FROM PARCEIRO P 
                            INNER JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO 
                        ) P";
                // Joins that the filters refer to by alias: PF, PFC, PJ, L, VI, PR, C and UF.
                // VI_VIGENCIA gives each property link an end date: the sale date for a posse, the
                // termination date for an arrendamento.
                string JoinsComplementares = @"   LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO
                                    LEFT JOIN PESSOAFISICACOMPLEMENTAR PFC ON PFC.IDPESSOAFISICA = PF.IDPESSOAFISICA 
                                    LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO 
                            LEFT JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO
							LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDLOCAL = L.IDLOCAL
                            LEFT JOIN 
                                (
                                    SELECT VI.IDVINCULOIMOBILIARIO, POSSE.DATAVENDA AS DATA FROM VINCULOIMOBILIARIO VI
                                    INNER JOIN POSSE ON POSSE.IDPOSSE = VI.IDVINCULOIMOBILIARIO
                                    UNION
                                    SELECT VI.IDVINCULOIMOBILIARIO, ARRENDAMENTO.DATATERMINO AS DATA FROM VINCULOIMOBILIARIO VI
                                    INNER JOIN ARRENDAMENTO ON ARRENDAMENTO.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO
                                ) VI_VIGENCIA ON VI_VIGENCIA.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO 

							LEFT JOIN PROPRIEDADE PR ON PR.IDPROPRIEDADE = VI.IDPROPRIEDADE
                            LEFT JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE
                            LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA 
                            
                            
                             
                             ";
                // Limits the search to active partners of the current business group, and "1 = 1"
                // lets every filter start its clause with AND.
                string Where = $@" WHERE 1 = 1 AND P.ATIVO = 1 AND P.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial} ";
                if (idsParceirosJaListados.Length > 0)
                    Where += @" AND P.IDPARCEIRO NOT IN (" + string.Join(",", idsParceirosJaListados) + ") ";

                // The strings are passed by value, so the filter clauses come back only in the
                // returned tuple, while parameters are bound directly on oSQL.
                var Clausulas = ClausulasBuscaParceiroFiltroPolivalente(Atributos, JoinsComplementares, Where, WithCarteiraParceiros, Filtros, oSQL, OpcoesMarcadas);

                oSQL.SQL = string.Empty;
                // Live part. The WITH text, empty unless a Carteira filter set it, goes first, and
                // DATAAPLICACAO is a typed null so the columns line up with the saved part for the
                // UNION.
                if (!ApenasResultadosSalvos)
                {
                    oSQL.SQL += " " + Clausulas.WithCarteiraParceiros + " SELECT DISTINCT " + Clausulas.Atributos + ", TO_TIMESTAMP(NULL) AS DATAAPLICACAO FROM " + Joins + " " + Clausulas.Joins + " " + Clausulas.Where + " ";
                }
                if (IDFiltroPolivalente != null)
                {
                    // With no live part the saved query stands alone, with no leading UNION.
                    if (oSQL.SQL != string.Empty)
                    {
                        // This is added to the live part's WHERE before the UNION, so a partner
                        // already in this filter's FILTROPOLIVALENTERESULTADO rows does not also
                        // show up as a live row.
                        oSQL.SQL += $" AND P.IDPARCEIRO NOT IN (SELECT IDPARCEIRO FROM FILTROPOLIVALENTERESULTADO WHERE IDFILTROPOLIVALENTE = {IDFiltroPolivalente}) ";
                        oSQL.SQL += " UNION ";
                    }
                    // Saved part. It uses only the base source and person joins, not the filter
                    // clauses, so a partner saved for this filter is listed whatever the current
                    // filters say.
                    oSQL.SQL += $@"  
                                    SELECT DISTINCT {Clausulas.Atributos}, FPR.DATAAPLICACAO FROM {Joins} 
                                    LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO
                                    LEFT JOIN PESSOAFISICACOMPLEMENTAR PFC ON PFC.IDPESSOAFISICA = PF.IDPESSOAFISICA 
                                    LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO
                                    INNER JOIN FILTROPOLIVALENTERESULTADO FPR ON FPR.IDPARCEIRO = P.IDPARCEIRO ";
                    // Appended straight after the INNER JOIN's ON condition, so it becomes part of
                    // that join condition.
                    oSQL.SQL += $@" AND FPR.IDFILTROPOLIVALENTE = {IDFiltroPolivalente} ";
                }
                // Applies to the whole statement, sorting both parts together by application date,
                // newest first.
                oSQL.SQL += " ORDER BY DATAAPLICACAO DESC ";
                return oSQL.Open<ContainerFiltropolivalenteBuscaParceiro>();
            }
        }
        /// <summary>
        /// Walks the filters in order, numbered from 1, and each one appends to Where and, for some
        /// kinds, to Joins. Parameter names carry that number, so filters do not overwrite each
        /// other; for example, a second filter, Contem on partner with "ana", binds
        /// DADOALFANUMERICO2 = "%ANA%". A kind and operator pair with no case here adds nothing.
        /// </summary>
        static (string Atributos, string Joins, string Where, string WithCarteiraParceiros) ClausulasBuscaParceiroFiltroPolivalente(string Atributos, string Joins, string Where, string WithCarteiraParceiros, List<FiltroPolivalenteFiltros> Filtros, ISQLQuery oSQL, ContainerFiltroPolivalenteOpcoesGrid OpcoesMarcadas)
        {
            Atributos = DefineAtributosFiltroPolivalente(OpcoesMarcadas, Atributos);
            int IndiceFiltro = 0;
            foreach (var Filtro in Filtros)
            {
                IndiceFiltro++;
                string ParametroAlfaNumerico = "DADOALFANUMERICO" + IndiceFiltro;
                switch (Filtro.DadoReferente)
                {
                    case FiltroPolivalenteDadoReferenteEnum.Parceiro:
                        switch (Filtro.Operador)
                        {
                            case FiltroPolivalenteOperadorEnum.Igual:
                                // Igual compares against the selected ids, while Diferente and
                                // Contem compare the name with the typed text.
                                Where += " AND P.IDPARCEIRO IN (" + string.Join(",", Filtro.FiltroPolivalenteFiltrosDadoSeletorList.Select(x => x.IDTabelaReferente)) + ") ";
                                break;
                            case FiltroPolivalenteOperadorEnum.Diferente:
                                Where += " AND UPPER(P.NOME) NOT LIKE @" + ParametroAlfaNumerico + " ";
                                oSQL.ParamByName[ParametroAlfaNumerico] = "%" + Filtro.DadoAlfaNumerico.ToUpper() + "%";
                                break;
                            case FiltroPolivalenteOperadorEnum.Contem:
                                Where += " AND UPPER(P.NOME) LIKE @" + ParametroAlfaNumerico + " ";
                                oSQL.ParamByName[ParametroAlfaNumerico] = "%" + Filtro.DadoAlfaNumerico.ToUpper() + "%";
                                break;
                        }
                        break;
                    case FiltroPolivalenteDadoReferenteEnum.TipoParceiro:
                        // INNER joins keep only type links in force today to active types. Once
                        // this filter is present, partners without such a link drop out, even
                        // under Diferente.
                        Joins += " INNER JOIN PARCEIROTIPOPARCEIRO PTP ON PTP.IDPARCEIRO = P.IDPARCEIRO AND PTP.DATAINICIOVIGENCIA <= CURRENT_DATE AND (PTP.DATAFIMVIGENCIA IS NULL OR PTP.DATAFIMVIGENCIA >= CURRENT_DATE) ";
                        Joins += " INNER JOIN TIPOPARCEIRO TP ON TP.IDTIPOPARCEIRO = PTP.IDTIPOPARCEIRO AND TP.ATIVO = 1 ";
                        switch (Filtro.Operador)
                        {
                            case FiltroPolivalenteOperadorEnum.Igual:
                                Where += " AND PTP.IDTIPOPARCEIRO IN (" + string.Join(",", Filtro.FiltroPolivalenteFiltrosDadoSeletorList.Select(x => x.IDTabelaReferente)) + ") ";
                                break;
                            case FiltroPolivalenteOperadorEnum.Diferente:
                                Where += " AND PTP.IDTIPOPARCEIRO NOT IN (" + string.Join(",", Filtro.FiltroPolivalenteFiltrosDadoSeletorList.Select(x => x.IDTabelaReferente)) + ") ";
                                break;
                            case FiltroPolivalenteOperadorEnum.Contem:
                                Where += " AND UPPER(TP.DESCRICAO) LIKE @" + ParametroAlfaNumerico + " ";
                                oSQL.ParamByName[ParametroAlfaNumerico] = "%" + Filtro.DadoAlfaNumerico.ToUpper() + "%";
                                break;
                        }
                        break;
                    // Each branch asks ParceiroDAO for a WITH clause, and the Where below refers
                    // to a PARCEIROS set from it. Assignment replaces rather than appends, so a
                    // later Carteira filter's WITH text replaces an earlier one's.
                    case FiltroPolivalenteDadoReferenteEnum.Carteira:
                        switch (Filtro.Operador)
                        {
                            case FiltroPolivalenteOperadorEnum.Igual:
                                WithCarteiraParceiros = new ParceiroDAO().GetSQLCarteiraParceirosPorUsuarios(Filtro.FiltroPolivalenteFiltrosDadoSeletorList.Select(x => x.IDTabelaReferente).ToList());
                                break;
                            case FiltroPolivalenteOperadorEnum.Diferente:
                                WithCarteiraParceiros = new ParceiroDAO().GetSQLCarteiraParceirosPorUsuarios(Filtro.FiltroPolivalenteFiltrosDadoSeletorList.Select(x => x.IDTabelaReferente).ToList());
                                break;
                            case FiltroPolivalenteOperadorEnum.Contem:
                                WithCarteiraParceiros = new ParceiroDAO().GetSQLCarteiraParceirosPorUsuarios(new List<long>(), Filtro.DadoAlfaNumerico.ToUpper());
                                break;
                        }
                        // Only Diferente negates membership; every other operator requires it.
                        Where += Filtro.Operador == FiltroPolivalenteOperadorEnum.Diferente ? " AND P.IDPARCEIRO NOT IN (SELECT * FROM PARCEIROS) " : " AND P.IDPARCEIRO IN (SELECT * FROM PARCEIROS) ";
                        break;
                    case FiltroPolivalenteDadoReferenteEnum.AreaImovel:
                        // Keeps only property links with no end date or an end date not yet past.
                        // Maior and Menor compare inclusively, so Maior with 50 keeps an area of
                        // exactly 50.
                        Where += " AND (VI_VIGENCIA.DATA IS NULL OR VI_VIGENCIA.DATA >= CURRENT_DATE) ";
                        switch (Filtro.Operador)
                        {
                            case FiltroPolivalenteOperadorEnum.Igual:
                                Where += " AND VI.AREA = @DADONUMERICO" + IndiceFiltro + " ";
                                break;
                            case FiltroPolivalenteOperadorEnum.Maior:
                                Where += " AND VI.AREA >= @DADONUMERICO" + IndiceFiltro + " ";
                                break;
                            case FiltroPolivalenteOperadorEnum.Menor:
                                Where += " AND VI.AREA <= @DADONUMERICO" + IndiceFiltro + " ";
                                break;
                        }
                        // Bound whatever the operator, even when no comparison above used it.
                        oSQL.ParamByName["DADONUMERICO" + IndiceFiltro] = Filtro.DadoNumerico;
                        break;
                    case FiltroPolivalenteDadoReferenteEnum.Filial:
                        // LEFT joins keep partners whose locations have no branch. LF is the
                        // branch's own location, whose description Contem matches.
                        Joins += " LEFT JOIN FILIAL F ON L.IDFILIAL = F.IDFILIAL ";
                        Joins += " LEFT JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL ";
                        switch (Filtro.Operador)
                        {
                            case FiltroPolivalenteOperadorEnum.Igual:
                                Where += " AND F.IDFILIAL IN (" + string.Join(",", Filtro.FiltroPolivalenteFiltrosDadoSeletorList.Select(x => x.IDTabelaReferente)) + ") ";
                                break;
                            case FiltroPolivalenteOperadorEnum.Diferente:
                                // The IS NULL arm keeps partners with no branch under Diferente,
                                // which a bare NOT IN would drop.
                                Where += " AND (F.IDFILIAL NOT IN (" + string.Join(",", Filtro.FiltroPolivalenteFiltrosDadoSeletorList.Select(x => x.IDTabelaReferente)) + ") OR F.IDFILIAL IS NULL) ";
                                break;
                            case FiltroPolivalenteOperadorEnum.Contem:
                                Where += " AND UPPER(LF.DESCRICAO) LIKE @" + ParametroAlfaNumerico + " ";
                                oSQL.ParamByName[ParametroAlfaNumerico] = "%" + Filtro.DadoAlfaNumerico.ToUpper() + "%";
                                break;
                        }
                        break;
                    case FiltroPolivalenteDadoReferenteEnum.Estado:
                        // Only Igual and Diferente are handled, by federative unit id from the UF
                        // join.
                        switch (Filtro.Operador)
                        {
                            case FiltroPolivalenteOperadorEnum.Igual:
                                Where += " AND UF.IDUNIDADEFEDERATIVA IN (" + string.Join(",", Filtro.FiltroPolivalenteFiltrosDadoSeletorList.Select(x => x.IDTabelaReferente)) + ") ";
                                break;
                            case FiltroPolivalenteOperadorEnum.Diferente:
                                Where += " AND UF.IDUNIDADEFEDERATIVA NOT IN (" + string.Join(",", Filtro.FiltroPolivalenteFiltrosDadoSeletorList.Select(x => x.IDTabelaReferente)) + ") ";
                                break;
                        }
                        break;
                    case FiltroPolivalenteDadoReferenteEnum.Cidade:
                        // Adds the same property-link date condition as AreaImovel before
                        // comparing the location's city id.
                        Where += " AND (VI_VIGENCIA.DATA IS NULL OR VI_VIGENCIA.DATA >= CURRENT_DATE) ";
                        switch (Filtro.Operador)
                        {
                            case FiltroPolivalenteOperadorEnum.Igual:
                                Where += " AND L.IDCIDADE IN (" + string.Join(",", Filtro.FiltroPolivalenteFiltrosDadoSeletorList.Select(x => x.IDTabelaReferente)) + ") ";
                                break;
                            case FiltroPolivalenteOperadorEnum.Diferente:
                                Where += " AND L.IDCIDADE NOT IN (" + string.Join(",", Filtro.FiltroPolivalenteFiltrosDadoSeletorList.Select(x => x.IDTabelaReferente)) + ") ";
                                break;
                        }
                        break;
                }
            }
            return (Atributos, Joins, Where, WithCarteiraParceiros);
        }

        /// <summary>
        /// Appends the checked columns in a fixed order: name, e-mail, phone. With all three
        /// checked the result is " P.IDPARCEIRO , P.NOME, P.EMAIL, P.TELEFONE". OpcoesMarcadas must
        /// not be null.
        /// </summary>
        private static string DefineAtributosFiltroPolivalente(ContainerFiltroPolivalenteOpcoesGrid OpcoesMarcadas, string Atributos)
        {
            if (OpcoesMarcadas.Nome) Atributos += ", P.NOME";
            if (OpcoesMarcadas.Email) Atributos += ", P.EMAIL";
            if (OpcoesMarcadas.Telefone) Atributos += ", P.TELEFONE";
            return Atributos;
        }
    }
}
