/*
 * Reads and writes input plans (PLANODEINSUMO), their planned inputs (INSUMOPLANEJADO) and silo
 * delivery rows (ORIGINACAO) in the app's SQLite database. It works through one shared repository
 * instance and uses the Select, ExecuteScalar, Execute and Delete helpers of its base class. Read
 * queries join plans to visits, partners, harvests, properties, locals and package tables, and
 * several narrow rows to the locals the current user may reach, with user, branch and business
 * group taken from MobileContext. Inserts take ids from DralaTra.getInstance().getNextID and throw
 * when it returns 0; plan and planned-input deletes refuse when approvals block them and remove
 * child rows before the parent. Package and culture totals compute from the visit held in
 * RegraAtendimento.atendimento when it has new or changed plans, and otherwise aggregate stored
 * rows in SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.pelnedex.crm.utils.enuns;

using 
    com.pelnedex.crm.contracts.planodeinsumo;
using 
    com.pelnedex.crm.domain.planodeinsumo;

using 
    com.pelnedex.crm.domain.insumoplanejado;
using 
    com.pelnedex.crm.domain.produto;
using 
    com.pelnedex.crm.domain.niveltecnologico;

using 
    com.pelnedex.crm.arquitetura.cm.geral;

using 
    com.pelnedex.crm.domain.safra;

using 
    com.pelnedex.crm.domain.atendimento;
using CRM_Mobile.Domain;

using
    com.pelnedex.crm.domain.parceiro;

using
    com.pelnedex.crm.domain.propriedade;


using com.pelnedex.crm.domain.aprovacaodeinsumoplanejado;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.pacote;
using com.pelnedex.crm.domain.pacoteinsumos;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.Originacao;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.arquitetura.repository.atendimento;

namespace com.pelnedex.crm.arquitetura.repository.planodeinsumo
{
    /// <summary>
    /// Every query and write goes through the Select, ExecuteScalar, Execute and Delete helpers
    /// inherited from Repository&lt;PlanoDeInsumo&gt;. The generic argument of each Select call
    /// picks the type the rows are mapped to, and the column aliases in each SQL text are what tie
    /// result columns to that type's members, as TextoVerificacao at the end of the class shows
    /// with its TEXTO column.
    /// </summary>
    public class PlanoDeInsumoRepository : Repository<PlanoDeInsumo>, 
                                           IPlanoDeInsumoRepository
    {
        /// <summary>
        /// Holds the shared instance; it stays null until Instance is read for the first time.
        /// </summary>
        private static PlanoDeInsumoRepository _Instance;
        /// <summary>
        /// Creates the repository on first access and hands back that same object on every later
        /// access, so all callers work with one repository.
        /// </summary>
        public static PlanoDeInsumoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PlanoDeInsumoRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Lists a partner's plans, each with its area, harvest description and id, reached through
        /// the partner's visits (ATENDIMENTO). A null AREA comes back as 0. Harvests with ATIVO
        /// null count as active, so only a harvest whose ATIVO holds some value other than 1 drops
        /// its plans.
        /// </summary>
        public List<PlanoDeInsumo> findPlanosInsumo(long idParceiro)
        {
            // The single placeholder in the WHERE clause takes the partner id.
            object[] args = new object[] { idParceiro };

            // The ORDER BY clause is handed to Select as its own argument instead of being written
            // into the query text, the same split the other list queries in this class use.
            return Select<PlanoDeInsumo>(" SELECT COALESCE(PI.AREA,0)AS AREA, " + 
                                         " SAFRA.DESCRICAO AS SAFRA, PI.IDPLANODEINSUMO " + 
                                         " FROM ATENDIMENTO " +   
                                         "  INNER JOIN PLANODEINSUMO PI ON (ATENDIMENTO.IDATENDIMENTO = PI.IDATENDIMENTO) " + 
                                         "  INNER JOIN SAFRA ON (SAFRA.IDSAFRA = PI.IDSAFRA) " + 
                                         " WHERE ATENDIMENTO.IDPARCEIRO = ? AND " + 
                                         "       (SAFRA.ATIVO = 1 OR SAFRA.ATIVO IS NULL)", args, 
                                         " ORDER BY SAFRA.DESCRICAO ");
        }

        /// <summary>
        /// Full plan rows of a partner, limited to locals the current user can reach and, when the
        /// visualization setting is on, to the extra SQL condition configuration returns. Passing
        /// idAtendimento -1 returns the partner's plans from all visits; any other value keeps only
        /// that visit's plans. Any exception, from configuration lookup to query execution, yields
        /// null instead of a list, so callers have to test for null.
        /// </summary>
        public List<PlanoDeInsumo> findPlanoDeInsumoDoParceiro(Int64 idAtendimento, Int64 idParceiro, Boolean paramDescLocal = false)
        {
            // Set to 1, which makes descLocal below append the local's description to the property
            // name.
            Int32 localDesc = 1;

            try
            {
                // Asks configuration for the SQL condition of the plan visualization setting,
                // giving the column names it should use for user, partner and local. The result is
                // either the literal DESATIVADO, which skips filtering further down, or a
                // condition that gets appended with AND.
                String minhaVisualizacao = ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_PLANOSAFRA",
                                                                                                          "A.IDUSUARIO", 
                                                                                                          "A.IDPARCEIRO", 
                                                                                                          "VINCULOIMOBILIARIO.IDLOCAL");

                // Reads the SQL text kept in the Descricao attribute of SP_LOCALPORUSUARIO; it is
                // embedded below as the subquery LDU, whose IDLOCAL values are the locals the user
                // can reach.
                String scriptLocal = Attributes.KeyValueAttribute.GetFirst("Descricao",
                    DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<String>();

                // The procedure text carries an @IDUSUARIO token that is swapped for the current
                // user's id as text, so this subquery brings no bound parameter of its own.
                scriptLocal = scriptLocal.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

                // With localDesc at 1 the property column becomes property description, ' - ',
                // local description, e.g. 'P1 - L1'. Under SQLite's || operator a null local
                // description makes the whole PROPRIEDADE value null.
                String descLocal = localDesc == 0 ? "" : "|| ' - ' || LV.DESCRICAO";

                // Plans are joined to visit, user, partner and harvest; culture, technology level,
                // partner type, unit, property link, property and local are left joins, so a plan
                // lacking any of them still appears. The harvest join keeps harvests with ATIVO 1
                // or null. PRODUTIVIDADEPREVISTATOTAL is AREA times PRODUTIVIDADEPREVISTA, e.g.
                // area 50 by 60 gives 3000. LDU matches the property link's local, or the visit's
                // local when the plan has no link, against the user's reachable locals.
                String script = @"SELECT A.IDATENDIMENTO AS IDATENDIMENTO,
                                       A.DATAINICIO AS DATAATENDIMENTO,
                                       
                                       U.IDUSUARIO AS IDUSUARIO,
                                       U.NOME AS USUARIO,

                                       PAR.IDPARCEIRO AS IDPARCEIRO,
                                       PAR.NOME AS PARCEIRO,

                                       S.IDSAFRA AS IDSAFRA, 
                                       S.DESCRICAO AS SAFRA_DESCRICAO, 
                                       S.DATALIMITEINSUMOS AS DATALIMITEINSUMOS,
                                       COALESCE(S.BLOQUEARINSUMOS, 0) AS BLOQUEARINSUMOS,

                                       CULT.IDCULTURA AS IDCULTURA,
                                       CULT.DESCRICAO AS CULTURA, 

                                       PDI.IDPLANODEINSUMO AS IDPLANODEINSUMO, 
                                       PDI.AREA AS AREA, 
                                       PDI.POTENCIALDECOMPRA AS POTENCIALDECOMPRA,  
                                       PDI.IDNIVELTECNOLOGICO AS IDNIVELTECNOLOGICO, 
                                       NT.DESCRICAO AS NIVELTEC_DESCRICAO, 
                                       PDI.IDTIPOPARCEIRO,
                                       TP.DESCRICAO AS TIPOPARCEIRO_DESCRICAO,
                                       UM.SIGLA AS UMA_SIGLA, 
                                       IDUNIDADEDEMEDIDAAREA AS IDUNIDADEDEMEDIDAAREA, 
                                       PDI.IDVINCULOIMOBILIARIO AS IDVINCULOIMOBILIARIO,
                                       PDI.PRODUTIVIDADEPREVISTA AS PRODUTIVIDADEPREVISTA, 
                                       PDI.PRODUCAOFIDELIZADA AS PRODUCAOFIDELIZADA, 
                                       PDI.FRETECIF AS FRETECIF, 
                                       VINCULOIMOBILIARIO.IDPROPRIEDADE AS IDPROPRIEDADE, 
                                       VINCULOIMOBILIARIO.IDLOCAL AS IDLOCAL,
                                       P.DESCRICAO " + descLocal + @" AS PROPRIEDADE,
                                       PDI.METACIF AS METACIF, 
                                       PDI.METAFOB AS METAFOB, 
                                       PDI.METATERCEIRO AS METATERCEIRO, 
                                       PDI.POTENCIALDECOMPRADOLAR AS POTENCIALDECOMPRADOLAR,  
                                       PDI.PRESTACAOSERVICO AS PRESTACAOSERVICO, 
                                       PDI.QUANTIDADESERVICO AS QUANTIDADESERVICO, 
                                       PDI.TAXASERVICO AS TAXASERVICO,
                                       PDI.OBSERVACAOSERVICO AS OBSERVACAOSERVICO,
                                       PDI.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA,
                                       PDI.DATAFIMVIGENCIA AS DATAFIMVIGENCIA,
                                       PDI.POTENCIALDECOMPRATOTAL AS POTENCIALDECOMPRATOTAL, 
                                       (PDI.AREA * PDI.PRODUTIVIDADEPREVISTA) AS PRODUTIVIDADEPREVISTATOTAL,
                                       COALESCE(PDI.VOLUMETON, 0) AS VOLUMETON,
                                       PDI.CODIGO AS CODIGO,
                                       PDI.IDUSUARIOCADASTRO,
                                       CULT.NOMENCLATURAAREAPLANOSAFRA
                                  FROM PLANODEINSUMO PDI
                                 INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = PDI.IDATENDIMENTO
                                 INNER JOIN USUARIO U ON U.IDUSUARIO = A.IDUSUARIO
                                 INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = A.IDPARCEIRO 
                                 INNER JOIN SAFRA S ON S.IDSAFRA = PDI.IDSAFRA
                                                   AND COALESCE(S.ATIVO, 1) = 1
                                  LEFT JOIN CULTURA CULT ON CULT.IDCULTURA = S.IDCULTURA
                                  LEFT JOIN NIVELTECNOLOGICO NT ON NT.IDNIVELTECNOLOGICO = PDI.IDNIVELTECNOLOGICO
                                  LEFT JOIN TIPOPARCEIRO TP ON TP.IDTIPOPARCEIRO = PDI.IDTIPOPARCEIRO
                                  LEFT JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PDI.IDUNIDADEDEMEDIDAAREA
                                  LEFT JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO = PDI.IDVINCULOIMOBILIARIO
                                  LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE
                                  LEFT JOIN LOCAL LV ON LV.IDLOCAL = VINCULOIMOBILIARIO.IDLOCAL 
                                 INNER JOIN (" + scriptLocal + @") LDU ON LDU.IDLOCAL = COALESCE(VINCULOIMOBILIARIO.IDLOCAL, A.IDLOCAL)
                                 WHERE A.IDPARCEIRO = ?
                                   AND (-1 = ? OR A.IDATENDIMENTO = ?) ";

                // DESATIVADO means the visualization filter is off; any other value is a SQL
                // condition written over the aliases A and VINCULOIMOBILIARIO, which the query
                // above defines.
                if (!minhaVisualizacao.Equals("DESATIVADO"))
                {
                    script += " AND " + minhaVisualizacao;
                }

                // Harvest descriptions in descending text order, then smaller areas first within
                // the same harvest.
                script += " ORDER BY S.DESCRICAO DESC, PDI.AREA ASC ";

                // Values are bound in placeholder order: the partner, then the visit id twice,
                // once for the -1 test and once for the equality.
                return Select<PlanoDeInsumo>(script, new Object[] { idParceiro, idAtendimento, idAtendimento });
            }
            catch
            {
                // Every failure ends here and reaches the caller only as a null result.
                return null;
            }
        }

        /// <summary>
        /// Short plan rows of one visit: id, area, harvest and the property link columns. The INNER
        /// JOIN on SAFRA leaves out plans whose harvest row is absent locally, while the LEFT JOIN
        /// on VINCULOIMOBILIARIO keeps plans with no property link, with those columns null.
        /// </summary>
        public List<PlanoDeInsumo> findPlanoDeInsumoPorAtendimento(Int64 idAtendimento)
        {
            String script = " SELECT PLANODEINSUMO.IDPLANODEINSUMO AS IDPLANODEINSUMO," +
                            "        PLANODEINSUMO.AREA AS AREA," +
                            "        PLANODEINSUMO.IDSAFRA AS IDSAFRA," +                             
                            "        VI.IDPROPRIEDADE AS IDPROPRIEDADE," +
                            "        VI.IDVINCULOIMOBILIARIO AS IDVINCULOIMOBILIARIO, " +
                            "        VI.IDLOCAL                             " +
                            "  FROM PLANODEINSUMO " +  
                            "  INNER JOIN ATENDIMENTO ON (ATENDIMENTO.IDATENDIMENTO = PLANODEINSUMO.IDATENDIMENTO) " +   
                            "  INNER JOIN SAFRA ON (SAFRA.IDSAFRA = PLANODEINSUMO.IDSAFRA) " +                           
                            "  LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PLANODEINSUMO.IDVINCULOIMOBILIARIO " +                         
                            " WHERE PLANODEINSUMO.IDATENDIMENTO = ?";

            return Select<PlanoDeInsumo>(script, new object[] { idAtendimento });
        }


        /// <summary>
        /// Loads one plan with harvest, unit, property and service fields, or null when no row has
        /// the id. By default the property label includes the local; only when paramDescLocal is
        /// true does the property repository's setting decide.
        /// </summary>
        public PlanoDeInsumo findPlanoDeInsumo(Int64 idPlanoDeInsumo, Boolean paramDescLocal = false)
        {
            Boolean exibirLocalPropriedade = true;

            if (paramDescLocal)
            {
                // A false result from ExibirLocalnaPropriedade leaves the label as the bare
                // property description.
                exibirLocalPropriedade = PropriedadeRepository.Instance.ExibirLocalnaPropriedade();
            }

            // Example: property P1 on local L1 gives 'P1 - L1' when the local is shown; under
            // SQLite the || operator turns the whole label null when the local description is
            // null.
            String descLocal = exibirLocalPropriedade ? "|| ' - ' || LO.DESCRICAO" : "";

                // UNIDADEDEMEDIDA is joined twice: UM for the area unit and UNIPROD for the
                // productivity unit, each exposed under its own alias. The culture is reached
                // through the harvest to fetch NOMENCLATURAAREAPLANOSAFRA. The property and local
                // come through the plan's property link, all as left joins so a plan without a
                // link still loads.
                String script = " SELECT PLANODEINSUMO.IDPLANODEINSUMO AS IDPLANODEINSUMO," +
                                "        PLANODEINSUMO.AREA AS AREA,"+
                                "        PLANODEINSUMO.IDSAFRA AS IDSAFRA," +
                                "        SAFRA.DESCRICAO AS SAFRA_DESCRICAO," +
                                "        POTENCIALDECOMPRA,"+
                                "        POTENCIALDECOMPRATOTAL,"+
                                "        PLANODEINSUMO.IDNIVELTECNOLOGICO AS IDNIVELTECNOLOGICO," +
                                "        NIVELTECNOLOGICO.DESCRICAO AS NIVELTEC_DESCRICAO,"+
                                "        UM.SIGLA AS UMA_SIGLA,"+
                                "        IDUNIDADEDEMEDIDAAREA," +
                                "        PLANODEINSUMO.IDUNIDADEMEDPRODUTIVIDADE," +
                                "        UNIPROD.SIGLA AS UNIDADEMEDIDAPRODUCAO_DESC," +
                                "        PLANODEINSUMO.PRODUTIVIDADEPREVISTA AS PRODUTIVIDADEPREVISTA,"+
                                "        PLANODEINSUMO.PRODUCAOFIDELIZADA AS PRODUCAOFIDELIZADA," +   
                                "        FRETECIF, " +
                                "        VI.IDPROPRIEDADE AS IDPROPRIEDADE," +
                                "        VI.IDVINCULOIMOBILIARIO AS IDVINCULOIMOBILIARIO, " +
                                "        VI.IDLOCAL, " +
                                "        PROPRIEDADE.DESCRICAO " + descLocal + " AS PROPRIEDADE, " + 
                                "        PLANODEINSUMO.METACIF AS METACIF," +
                                "        PLANODEINSUMO.METAFOB AS METAFOB," +
                                "        PLANODEINSUMO.METATERCEIRO AS METATERCEIRO," +
                                "        PLANODEINSUMO.POTENCIALDECOMPRADOLAR AS POTENCIALDECOMPRADOLAR," +  
                                "        PLANODEINSUMO.PRESTACAOSERVICO AS PRESTACAOSERVICO," +
                                "        PLANODEINSUMO.QUANTIDADESERVICO AS QUANTIDADESERVICO," +
                                "        PLANODEINSUMO.TAXASERVICO AS TAXASERVICO," +
                                "        PLANODEINSUMO.OBSERVACAOSERVICO AS OBSERVACAOSERVICO," +
                                "        COALESCE(PLANODEINSUMO.VOLUMETON, 0) AS VOLUMETON," +
                                "        PLANODEINSUMO.CODIGO AS CODIGO," +
                                "        PLANODEINSUMO.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA," +
                                "        PLANODEINSUMO.DATAFIMVIGENCIA AS DATAFIMVIGENCIA," +
                                "        CULT.NOMENCLATURAAREAPLANOSAFRA " +
                                "  FROM PLANODEINSUMO " +  
                                "  INNER JOIN ATENDIMENTO ON (ATENDIMENTO.IDATENDIMENTO = PLANODEINSUMO.IDATENDIMENTO) " +   
                                "  INNER JOIN SAFRA ON (SAFRA.IDSAFRA = PLANODEINSUMO.IDSAFRA) "+
                                "  LEFT JOIN NIVELTECNOLOGICO ON (NIVELTECNOLOGICO.IDNIVELTECNOLOGICO = PLANODEINSUMO.IDNIVELTECNOLOGICO) " +
                                "  LEFT JOIN UNIDADEDEMEDIDA UM ON (UM.IDUNIDADEDEMEDIDA = PLANODEINSUMO.IDUNIDADEDEMEDIDAAREA)" +
                                "  LEFT JOIN UNIDADEDEMEDIDA UNIPROD ON UNIPROD.IDUNIDADEDEMEDIDA = PLANODEINSUMO.IDUNIDADEMEDPRODUTIVIDADE" +
                                "  LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PLANODEINSUMO.IDVINCULOIMOBILIARIO " +
                                "  LEFT JOIN LOCAL LO ON LO.IDLOCAL = VI.IDLOCAL " +
                                "  LEFT JOIN PROPRIEDADE ON VI.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE " +
                                "  LEFT JOIN CULTURA CULT ON CULT.IDCULTURA = SAFRA.IDCULTURA " +
                                " WHERE PLANODEINSUMO.IDPLANODEINSUMO = ?";

            // FirstOrDefault keeps the first row returned and gives null when the id matches
            // nothing.
            return Select<PlanoDeInsumo>(script, new object[] { idPlanoDeInsumo }).FirstOrDefault();
        }

        /// <summary>
        /// Planned inputs of a plan with product, unit and price details, ordered by product
        /// description. PRECO here is the item's own stored VALOR, 0 when null, not a package or
        /// list price. VALOREMDOLAR prefers the package's dollar value and falls back to the
        /// product's price row valid today.
        /// </summary>
        public List<InsumoPlanejado> findInsumoPlanejadoDoPlano(Int64 idPlanoInsumo)
        {
            // TOTAL is QUANTIDADENECESSARIA times the item's AREA rounded to two places, e.g.
            // 1.255 on an area of 12 gives 15.06. The PRECOPRODUTO join keeps rows whose
            // DATAINICIAL is today or earlier and whose DATAFINAL is null or today or later. The
            // quantity and area unit joins are inner, so an item lacking either unit is left out;
            // DISTINCT folds rows that come out identical from the joins.
            String script = "SELECT DISTINCT IP.IDINSUMOPLANEJADO AS IDINSUMOPLANEJADO, " +
                            "                IP.IDPLANODEINSUMO AS IDPLANODEINSUMO," +
                            "                IP.IDPACOTEINSUMOS AS IDPACOTEINSUMOS, " +
                            "                S.IDSAFRA AS IDSAFRA," +
                            "                S.DESCRICAO AS SAFRA, " +
                            "                P.IDPRODUTO AS IDPRODUTO, " +
                            "                P.CODIGO AS CODIGO_PRODUTO," +
                            "                P.DESCRICAO AS PRODUTO," +
                            "                P.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO," +
                            "                P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA," +
                            "                UMP.SIGLA AS UNIDADEDEMEDIDAPADRAO," +
                            "                UMPV.SIGLA AS UNIDADEDEMEDIDAVENDA," +
                            "                P.QUANTIDADEAPRESENTACAO AS PRODUTO_QUANTIDADEAPRESENTACAO," +
                            "                IP.NUMERODEUNIDADESDOPRODUTO AS NUMERODEUNIDADESDOPRODUTO, " +
                            "                IP.QUANTIDADEESTOQUE AS QUANTIDADEESTOQUE," +
                            "                IP.IDUNIDADEDEMEDIDAQTD  AS IDUNIDADEDEMEDIDAQTD," +
                            "                UMQ.SIGLA AS SIGLAQTD, " +
                            "                IP.QUANTIDADENECESSARIA AS QUANTIDADENECESSARIA, " +
                            "                IP.AREA AS AREA, " +
                            "                IP.IDUNIDADEDEMEDIDAAREA," +
                            "                UMA.SIGLA AS SIGLAAREA, " +
                            "                COALESCE(IP.VALOR, 0) AS PRECO," +
                            "                COALESCE(PI.VALOREMDOLAR, PP.VALOREMDOLAR) AS VALOREMDOLAR, " +
                            "                PI.QUANTIDADEMINIMA AS QUANTIDADEMINIMA, " +
                            "                IP.DATAENTREGA AS DATAENTREGA," +
                            "                ROUND(IP.QUANTIDADENECESSARIA * IP.AREA, 2) TOTAL," +
                            "                COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO," +
                            "                UMP.SIGLA AS UNIDADEDEMEDIDAPADRAO," +
                            "                UMPV.SIGLA AS UNIDADEDEMEDIDAVENDA," +
                            "                IP.QUANTIDADERECOMENDADA AS QUANTIDADERECOMENDADA," +
                            "                IP.ESTOQUEARETIRAR AS ESTOQUEARETIRAR," +
                            "                IP.ESTOQUENAPROPRIEDADE AS ESTOQUENAPROPRIEDADE," +
                            "                IP.VALORTOTAL AS PLANOINSUMO_VALORTOTAL," +
                            "                IP.NUMERODEPLANTAS," +
                            "                IP.ESPACAMENTO," +
                            "                IP.FATORDECORRECAO," +
                            "                IP.GERMINACAO," +
                            "                IP.PESOMILSEMENTES," +
                            "                IP.SEMENTESMETROLINEAR," +
                            "                IP.QUANTIDADESEMENTE," +
                            "                IP.UTILIZACALCULADORADESEMENTE " +
                            "  FROM INSUMOPLANEJADO IP" +
                            " INNER JOIN PLANODEINSUMO PDI ON PDI.IDPLANODEINSUMO = IP.IDPLANODEINSUMO " +
                            " INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = PDI.IDATENDIMENTO " +
                            " INNER JOIN SAFRA S ON S.IDSAFRA = PDI.IDSAFRA " +
                            " INNER JOIN PRODUTO P ON P.IDPRODUTO = IP.IDPRODUTO " +
                            " INNER JOIN UNIDADEDEMEDIDA UMQ ON UMQ.IDUNIDADEDEMEDIDA = IP.IDUNIDADEDEMEDIDAQTD   " +
                            " INNER JOIN UNIDADEDEMEDIDA UMA ON UMA.IDUNIDADEDEMEDIDA = IP.IDUNIDADEDEMEDIDAAREA   " +
                            "  LEFT JOIN UNIDADEDEMEDIDA UMP ON UMP.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA    " +
                            "  LEFT JOIN UNIDADEDEMEDIDA UMPV ON UMPV.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA    " +
                            "  LEFT JOIN PACOTEINSUMOS PI ON PI.IDPACOTEINSUMOS = IP.IDPACOTEINSUMOS  " +
                            "  LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = P.IDPRODUTO " +
                            "                           AND PP.DATAINICIAL <= CURRENT_DATE " +
                            "                           AND COALESCE(PP.DATAFINAL, CURRENT_DATE) >= CURRENT_DATE " +
                            " WHERE PDI.IDPLANODEINSUMO = ?";

                // The plan id is handed to Select on its own rather than inside an object array,
                // with the ordering clause as the third argument.
                return Select<InsumoPlanejado>(script, idPlanoInsumo, " ORDER BY P.DESCRICAO ");
        }

        /// <summary>
        /// Silo delivery rows of a plan with each silo's description, sorted by that description;
        /// the inner join on SILO leaves out rows whose silo is absent.
        /// </summary>
        public List<Originacao> findOriginacaoDoPlano(Int64 idPlanoInsumo)
        {
            String script = @"SELECT O.IDORIGINACAO,
		                             O.IDPLANODEINSUMO,
		                             O.IDSILO,
		                             S.DESCRICAO AS DESCRICAOSILO,
		                             O.PERCENTUALAENTREGAR,
		                             O.QUANTIDADEAENTREGAR
	                            FROM ORIGINACAO O
	                            INNER JOIN SILO S ON O.IDSILO = S.IDSILO
	                            WHERE O.IDPLANODEINSUMO = ?";

                return Select<Originacao>(script, idPlanoInsumo, " ORDER BY S.DESCRICAO ");
        }

        /// <summary>
        /// One planned input by id, or null when none matches. PRECO comes from the package price
        /// and falls back to the product's price row, unlike findInsumoPlanejadoDoPlano, which
        /// reads the item's stored value. QUANTIDADE repeats the rounded TOTAL under a second
        /// alias, e.g. 2.5 per area unit on area 8 gives 20 for both.
        /// </summary>
        public InsumoPlanejado findInsumoPlanejado(Int64 idInsumoPlanejado)
        {
            // The joins to PLANODEINSUMO, ATENDIMENTO, SAFRA and PRODUTO use USING, so each
            // matches on the column named in its USING clause rather than on an explicit ON
            // condition.
            String script = "SELECT IP.IDINSUMOPLANEJADO AS IDINSUMOPLANEJADO, " +
                            "                IP.IDPLANODEINSUMO AS IDPLANODEINSUMO," +
                            "                IP.IDPACOTEINSUMOS AS IDPACOTEINSUMOS, " +
                            "                S.IDSAFRA AS IDSAFRA," +
                            "                S.DESCRICAO AS SAFRA, " +
                            "                P.IDPRODUTO AS IDPRODUTO, " +
                            "                P.CODIGO AS CODIGO_PRODUTO," +
                            "                P.DESCRICAO AS DESCRICAO," +
                            "                P.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO," +
                            "                P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA," +
                            "                UMP.SIGLA AS UNIDADEDEMEDIDAPADRAO," +
                            "                UMPV.SIGLA AS UNIDADEDEMEDIDAVENDA," +
                            "                P.QUANTIDADEAPRESENTACAO AS PRODUTO_QUANTIDADEAPRESENTACAO," +
                            "                IP.NUMERODEUNIDADESDOPRODUTO AS NUMERODEUNIDADESDOPRODUTO, " +
                            "                IP.QUANTIDADEESTOQUE AS QUANTIDADEESTOQUE," +
                            "                IP.IDUNIDADEDEMEDIDAQTD  AS IDUNIDADEDEMEDIDAQTD," +
                            "                UMQ.SIGLA AS SIGLAQTD, " +
                            "                IP.QUANTIDADENECESSARIA AS QUANTIDADENECESSARIA, " +
                            "                IP.AREA AS AREA, " +
                            "                IP.IDUNIDADEDEMEDIDAAREA," +
                            "                UMA.SIGLA AS SIGLAAREA, " +
                            "                COALESCE(PI.PRECO, PP.VALOR) AS PRECO," +
                            "                COALESCE(PI.VALOREMDOLAR, PP.VALOREMDOLAR) AS VALOREMDOLAR, " +
                            "                PI.QUANTIDADEMINIMA AS QUANTIDADEMINIMA, " +
                            "                IP.DATAENTREGA AS DATAENTREGA," +
                            "                ROUND(IP.QUANTIDADENECESSARIA * IP.AREA, 2) TOTAL, " +
                            "                ROUND(IP.QUANTIDADENECESSARIA * IP.AREA, 2) AS QUANTIDADE, " +
                            "                COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO," +
                            "                UMP.SIGLA AS UNIDADEDEMEDIDAPADRAO," +
                            "                UMPV.SIGLA AS UNIDADEDEMEDIDAVENDA," +
                            "                IP.QUANTIDADERECOMENDADA," +
                            "                IP.ESTOQUEARETIRAR," +
                            "                IP.ESTOQUENAPROPRIEDADE," +
                            "                IP.VALORTOTAL," +
                            "                IP.NUMERODEPLANTAS," +
                            "                IP.ESPACAMENTO," +
                            "                IP.FATORDECORRECAO," +
                            "                IP.GERMINACAO," +
                            "                IP.PESOMILSEMENTES," +
                            "                IP.SEMENTESMETROLINEAR," +
                            "                IP.QUANTIDADESEMENTE," +
                            "                IP.UTILIZACALCULADORADESEMENTE " +
                            "  FROM INSUMOPLANEJADO IP    " +
                            "  INNER JOIN UNIDADEDEMEDIDA UMQ ON UMQ.IDUNIDADEDEMEDIDA = IP.IDUNIDADEDEMEDIDAQTD   " +
                            "  INNER JOIN UNIDADEDEMEDIDA UMA ON UMA.IDUNIDADEDEMEDIDA = IP.IDUNIDADEDEMEDIDAAREA   " +
                            "  INNER JOIN PLANODEINSUMO PDI USING(IDPLANODEINSUMO) " +
                            "  INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO) " +
                            "  INNER JOIN SAFRA S USING(IDSAFRA) " +
                            "  INNER JOIN PRODUTO P USING(IDPRODUTO)" +
                            "   LEFT JOIN UNIDADEDEMEDIDA UMP ON UMP.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA   " +
                            "   LEFT JOIN UNIDADEDEMEDIDA UMPV ON UMPV.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA   " +
                            "   LEFT JOIN PACOTEINSUMOS PI ON PI.IDPACOTEINSUMOS = IP.IDPACOTEINSUMOS  " +
                            "   LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = P.IDPRODUTO " +
                            "   WHERE IP.IDINSUMOPLANEJADO = ?";

            // FirstOrDefault turns an unknown id into null.
            return Select<InsumoPlanejado>(script, new object[] { idInsumoPlanejado }, 
                                           " ORDER BY P.DESCRICAO ").FirstOrDefault();
        }
            
        /// <summary>
        /// Planned inputs across all plans of a partner in one harvest, optionally limited to one
        /// property link. Products with no class get IDCLASSEDEPRODUTO -1, and a product in several
        /// classes appears once per class because of the PRODUTOCLASSE join.
        /// </summary>
        public List<InsumoPlanejado> FindInsumosPlanejados(Int64 idSafra, Int64 idParceiro, Int64? idVinculoImobiliario)
        {
            // The property label always joins property and local descriptions with ' - '; SQLite's
            // || gives null whenever either side is null, which includes every plan with no
            // property link. The last condition passes every row when the link value is -1.
            String script = @"SELECT IP.IDINSUMOPLANEJADO as IDINSUMOPLANEJADO, 
                         P.IDPRODUTO as IDPRODUTO, 
                         P.CODIGO CODIGO_PRODUTO,
                         P.DESCRICAO PRODUTO,
                         S.IDSAFRA as IDSAFRA,
                         S.DESCRICAO SAFRA, 
                         VI.IDPROPRIEDADE AS IDPROPRIEDADE,
                         VI.IDVINCULOIMOBILIARIO AS IDVINCULOIMOBILIARIO,
                         VI.IDLOCAL,
                         PROP.DESCRICAO ||' - '|| LO.DESCRICAO AS PROPRIEDADE,  
                         IP.IDUNIDADEDEMEDIDAAREA as IDUNIDADEDEMEDIDAAREA,
                         UMA.SIGLA SIGLA,
                         IP.AREA as AREA, 
                         IP.IDUNIDADEDEMEDIDAQTD as IDUNIDADEDEMEDIDAQTD,
                         UM.SIGLA SIGLAQTD,
                         IP.QUANTIDADENECESSARIA as QUANTIDADENECESSARIA,
                         IP.NUMERODEUNIDADESDOPRODUTO AS NUMERODEUNIDADESDOPRODUTO,
                         COALESCE(CDP.IDCLASSEDEPRODUTO, -1) IDCLASSEDEPRODUTO,
                         CDP.DESCRICAO DESCRICAO_CLASSEDEPRODUTO,
                         IP.QUANTIDADERECOMENDADA,
                         IP.ESTOQUEARETIRAR,
                         IP.ESTOQUENAPROPRIEDADE
                    FROM INSUMOPLANEJADO IP
                   INNER JOIN PLANODEINSUMO PDI USING(IDPLANODEINSUMO) 
                   INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO)
                   INNER JOIN SAFRA S USING(IDSAFRA) 
                   INNER JOIN PRODUTO P USING(IDPRODUTO)
                    LEFT JOIN PRODUTOCLASSE PC USING(IDPRODUTO)
                    LEFT JOIN CLASSEDEPRODUTO CDP USING(IDCLASSEDEPRODUTO)
                    LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PDI.IDVINCULOIMOBILIARIO
                    LEFT JOIN LOCAL LO ON LO.IDLOCAL = VI.IDLOCAL
                    LEFT JOIN PROPRIEDADE PROP ON VI.IDPROPRIEDADE = PROP.IDPROPRIEDADE
                    LEFT JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = IP.IDUNIDADEDEMEDIDAQTD
                    LEFT JOIN UNIDADEDEMEDIDA UMA ON UMA.IDUNIDADEDEMEDIDA = IP.IDUNIDADEDEMEDIDAAREA
                   WHERE PDI.IDSAFRA = ?
                     AND A.IDPARCEIRO = ? 
                     AND (VI.IDVINCULOIMOBILIARIO = ? OR ? = -1) ";

            // A null idVinculoImobiliario becomes -1, which the '? = -1' test reads as no link
            // filter; passing 15 keeps only items whose plan points at link 15. The four values
            // fill the placeholders in order: harvest, partner, then the link value twice.
            return Select<InsumoPlanejado>(script, new object[] {  idSafra, idParceiro, idVinculoImobiliario.HasValue ? idVinculoImobiliario.Value : -1,
                                                       idVinculoImobiliario.HasValue ? idVinculoImobiliario.Value : -1 }, 
                                                       " ORDER BY P.DESCRICAO ");
        }

        /// <summary>
        /// Removes a plan with its silo rows and planned inputs, refusing with an exception when
        /// any of its inputs already has an approval decision. Returns true once the deletes have
        /// run; a refusal is signalled by the exception, never by false.
        /// </summary>
        public Boolean deletePlanoDeInsumo(Int64 idPlanoDeInsumo)
        {
            // APROVADO IS NOT NULL counts any recorded decision, whatever its value, so a single
            // decided item blocks the whole plan.
            var listTemItemPlanejadoAprovado =Select<InsumoPlanejado>(" SELECT IP.IDINSUMOPLANEJADO, AIP.APROVADO " +
                                                                       "  FROM INSUMOPLANEJADO IP " +
                                                                       "    INNER JOIN APROVACAODEINSUMOPLANEJADO AIP ON (AIP.IDINSUMOPLANEJADO = IP.IDINSUMOPLANEJADO) " +
                                                                       "  WHERE IP.IDPLANODEINSUMO = ? AND AIP.APROVADO IS NOT NULL ", 
                                                                       new object[] { idPlanoDeInsumo }, "");

            // Either a null or an empty result lets the delete go ahead; one or more rows stop it
            // before anything is removed.
            if (listTemItemPlanejadoAprovado != null && listTemItemPlanejadoAprovado.Count > 0)
                throw new Exception("O Plano Safra possui vínculo com Aprovação de Insumo Planejado e não pode ser removido!");

            // Child rows go first, silo rows and then planned inputs, and the plan row last, so no
            // row is left referring to a plan that is already gone.
            Delete("ORIGINACAO", "IDPLANODEINSUMO", idPlanoDeInsumo, true);
            Delete("INSUMOPLANEJADO", "IDPLANODEINSUMO", idPlanoDeInsumo, true);
            Delete("PLANODEINSUMO", "IDPLANODEINSUMO", idPlanoDeInsumo, true);

            return true;
        }

        /// <summary>
        /// True when any visit of the partner has an identified occurrence recorded for the
        /// harvest; only the first row is looked at, so one match is enough.
        /// </summary>
        public Boolean findSafraTemOcorrencia(Int64 idParceiro, Int64 idSafra)
        {
            if (Select<Atendimento>("SELECT OI.IDATENDIMENTO AS IDATENDIMENTO " +
                                     "  FROM ATENDIMENTO " +  
                                    "  INNER JOIN OCORRENCIAIDENTIFICADA OI ON OI.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO " +
                                     " WHERE ATENDIMENTO.IDPARCEIRO = ? AND OI.IDSAFRA = ? ", new Object[] { idParceiro, idSafra }).FirstOrDefault() == null)
                return false;

            return true;
        }

        /// <summary>
        /// Same test as findSafraTemOcorrencia, run against inspections (VISTORIA) instead of
        /// occurrences.
        /// </summary>
        public Boolean findSafraTemVistoria(Int64 idParceiro, Int64 idSafra)
        {
            if (Select<Atendimento>("SELECT V.IDATENDIMENTO AS IDATENDIMENTO " +
                                    "  FROM ATENDIMENTO " +
                                    "  INNER JOIN VISTORIA V ON V.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO " +
                                    " WHERE ATENDIMENTO.IDPARCEIRO = ? AND V.IDSAFRA = ? ", new Object[] { idParceiro, idSafra }).FirstOrDefault() == null)
                return false;

            return true;
        }

        /// <summary>
        /// Inserts a plan row under a fresh id and returns that id. IDPacote is stored in
        /// IDPOTENCIALNIVELTECNOLOGICO, the same kind of id GetIdPacotePotencialNivelTecnologico
        /// returns, and prestacaoServico is stored as decimal 1 or 0.
        /// </summary>
        public Int64? insertPlanoInsumos(Int64 idSafra, Decimal area, Int64 idUmArea, Decimal? potencialCompra,
                                            Decimal? potencialCompraDolar, Int64 idAtendimento, Int64? idNivelTec, Decimal? produtPrevista,
                                            Decimal? producaoFidelizada, Int32 freteCif, Int64? idVinculoImobiliario, Decimal? metaCif,
                                            Decimal? metaFob, Decimal? metaTerceiro, Decimal? taxaServico, Decimal? quantidadeServico,
                                            String obsServico, Boolean prestacaoServico, Int64? idUnidadeMedProdutividade, Decimal? potencialCompraTotal,
                                            Decimal volumeTON, Int64? IDPacote, Decimal? PotencialdeCompraTotalDolar, String Codigo, Int64? IDTipoParceiro,
                                            DateTime? DataInicioVigencia, DateTime? DataFimVigencia, Int64? idFilial,
                                            Int64? idUsuario, Int64? idParceiro, Int64? idLocal, DateTime? dataCadastro)
        {
            // A 0 from getNextID stops the insert with an exception asking the user to
            // synchronize; nothing is written in that case.
            Int64 idPlanoDeInsumo = DralaTra.getInstance().getNextID("PLANODEINSUMO");

            if (idPlanoDeInsumo.Equals(0))
            {
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
            }

            // 33 columns and 33 placeholders, grouped 5, 6, 8, 4, 7 and 3 across the VALUES lines;
            // the value array below has to follow the column order one for one.
            String script = @"INSERT INTO PLANODEINSUMO (IDPLANODEINSUMO, IDSAFRA, AREA, IDUNIDADEDEMEDIDAAREA, POTENCIALDECOMPRA, 
                                                         IDATENDIMENTO, IDNIVELTECNOLOGICO, 
                                                         PRODUTIVIDADEPREVISTA, PRODUCAOFIDELIZADA, FRETECIF, IDVINCULOIMOBILIARIO, 
                                                         METACIF, METAFOB, METATERCEIRO, POTENCIALDECOMPRADOLAR, 
                                                         PRESTACAOSERVICO, QUANTIDADESERVICO, TAXASERVICO, OBSERVACAOSERVICO, 
                                                         IDUNIDADEMEDPRODUTIVIDADE, POTENCIALDECOMPRATOTAL, VOLUMETON, IDPOTENCIALNIVELTECNOLOGICO, 
                                                         POTENCIALDECOMPRATOTALDOLAR, CODIGO, IDTIPOPARCEIRO, 
                                                         DATAINICIOVIGENCIA, DATAFIMVIGENCIA, IDFILIAL, IDUSUARIOCADASTRO, IDPARCEIRO, IDLOCAL, DATACADASTRO) 
                                                  VALUES (?, ?, ?, ?, ?, 
                                                          ?, ?, ?, ?, ?, ?, 
                                                          ?, ?, ?, ?,? ,? ,? ,?, 
                                                          ?, ?, ?, ?, 
                                                          ?, ?, ?, ?, ?, ?, ?, 
                                                          ?, ?, ?)";

            // The array follows the column list, not the method's parameter order; e.g.
            // potencialCompraDolar is fifth among the parameters but fifteenth here, to fill
            // POTENCIALDECOMPRADOLAR.
            Execute(script, new object[] { idPlanoDeInsumo, idSafra, area, idUmArea, potencialCompra, 
                                           idAtendimento, idNivelTec, 
                                           produtPrevista, producaoFidelizada, freteCif, idVinculoImobiliario, 
                                           metaCif, metaFob, metaTerceiro, potencialCompraDolar, 
                                           prestacaoServico ? 1M : 0M , quantidadeServico,
                                           taxaServico, obsServico, idUnidadeMedProdutividade, potencialCompraTotal, 
                                           volumeTON, IDPacote, PotencialdeCompraTotalDolar, Codigo, IDTipoParceiro, 
                                           DataInicioVigencia, DataFimVigencia, idFilial, 
                                           idUsuario, idParceiro, idLocal, dataCadastro }, true);

            return idPlanoDeInsumo;
        }

        /// <summary>
        /// Busca o IDPacote do POTENCIAL NIVEL TECNOLOGICO
        /// </summary>
        public Int64? GetIdPacotePotencialNivelTecnologico(Int64 IDSafra, Int64? IDNivelTecnologico)
        {
            // The inner query lists active packages (ATIVO 1 or null) of the harvest, of the given
            // technology level unless -1 stands for any, and of the current branch or of no
            // branch. SQLite sorts nulls lowest, so ORDER BY IDFILIAL DESC puts a branch package
            // ahead of a branch-less one and LIMIT 1 keeps it. E.g. one package with IDFILIAL 3
            // for branch 3 and one with null yields the branch 3 package.
            String CmdSql = @"SELECT IDPACOTE, 
                                  CAST(NOME AS VARCHAR(80)) AS NOME,
                                  SAFRA_DESCRICAO,
                                  TIPOPACOTE, 
                                  IDFILIAL
                                  
                            FROM (
                                  SELECT DISTINCT PNT.IDPOTENCIALNIVELTECNOLOGICO AS IDPACOTE, 
                                                  CAST('POT' AS CHAR(3)) AS TIPOPACOTE,
                                                  S.DESCRICAO AS SAFRA_DESCRICAO, 
                                                  PNT.NOME AS NOME, 
                                                  PNT.IDFILIAL  
                                    FROM POTENCIALNIVELTECNOLOGICO PNT 
                                   INNER JOIN SAFRA S USING(IDSAFRA)
                                   WHERE COALESCE(PNT.ATIVO, 1) = 1
                                     AND PNT.IDSAFRA = @IDSAFRA
                                     AND (@IDNIVELTECNOLOGICO = -1 OR PNT.IDNIVELTECNOLOGICO = @IDNIVELTECNOLOGICO)
                                     AND (PNT.IDFILIAL = @IDFILIAL OR PNT.IDFILIAL IS NULL)
                                   ORDER BY NOME
                           
                                   ) PS
                            GROUP BY 1, 2, 3, 4, 5  ORDER BY IDFILIAL DESC LIMIT 1; ";

            // The @ tokens are replaced as text instead of being bound, so Select gets the SQL
            // alone; each value goes in as the number ToString writes.
            CmdSql = CmdSql.Replace("@IDSAFRA", IDSafra.ToString());
            // A null technology level becomes -1, which the query's '@IDNIVELTECNOLOGICO = -1'
            // test reads as any level.
            CmdSql = CmdSql.Replace("@IDNIVELTECNOLOGICO", IDNivelTecnologico.HasValue ? IDNivelTecnologico.ToString() : "-1");
            // The branch comes from MobileContext, not from a parameter, so the answer depends on
            // the signed-in context.
            CmdSql = CmdSql.Replace("@IDFILIAL", MobileContext.Instance.getIdFilial().ToString());

            // Rows map to Pacote through the IDPACOTE alias, which carries the
            // IDPOTENCIALNIVELTECNOLOGICO value.
            List<Pacote> Registros = this.Select<Pacote>(CmdSql);

            // No matching package gives null rather than an exception.
            if (Registros == null || Registros.Count == 0)
                return null;

            return Registros[0].idPacote;
        }

        /// <summary>
        /// Rewrites the editable columns of an existing plan by id. CODIGO, IDATENDIMENTO,
        /// IDUSUARIOCADASTRO and DATACADASTRO are not in the SET list, so the values written at
        /// insert stay as they are.
        /// </summary>
        public void updatePlanoInsumos(Decimal area, Int64 idUmArea, Decimal? potencialCompra,
                                                Decimal? potencialCompraDolar, Int64? idNivelTec, Decimal? produtPrevista,
                                                Decimal? producaoFidelizada, Int32 freteCif, Int64? idVinculoImobiliario,
                                                Int64 idPlanoDeInsumo, Decimal? metaCif, Decimal? metaFob, Decimal? metaTerceiro,
                                                Decimal? taxaServico, Decimal? quantidadeServico, String obsServico, Boolean prestacaoServico,
                                                Int64 idSafra, Decimal? potencialCompraTotal, Decimal volumeTON, Int64? IDPacote, Decimal? PotencialdeCompraTotalDolar,
                                                Int64? IDTipoParceiro, DateTime? DataInicioVigencia, DateTime? DataFimVigencia,Int64? idFilial,
                                                Int64? idParceiro, Int64? idLocal)
        {
            // 26 SET placeholders plus the WHERE key make 27; the array below keeps exactly this
            // order, which starts with IDTIPOPARCEIRO even though it sits near the end of the
            // parameter list.
            String script = "UPDATE PLANODEINSUMO " +
                            "   SET IDTIPOPARCEIRO = ?," +
                            "       AREA = ?, " +
                            "       POTENCIALDECOMPRA = ?," +
                            "       IDNIVELTECNOLOGICO = ?," +
                            "       PRODUTIVIDADEPREVISTA = ?," +
                            "       PRODUCAOFIDELIZADA = ?," +
                            "       FRETECIF = ?," +
                            "       IDVINCULOIMOBILIARIO = ?," +
                            "       METACIF = ?," +
                            "       METAFOB = ?," +
                            "       METATERCEIRO = ?," +
                            "       POTENCIALDECOMPRADOLAR = ?," +
                            "       PRESTACAOSERVICO = ?," +
                            "       QUANTIDADESERVICO = ?, " +
                            "       TAXASERVICO = ?, " +
                            "       OBSERVACAOSERVICO = ?, " +
                            "       IDSAFRA = ?," +
                            "       POTENCIALDECOMPRATOTAL = ?," +
                            "       VOLUMETON = ?," +
                            "       IDPOTENCIALNIVELTECNOLOGICO = ?," +
                            "       POTENCIALDECOMPRATOTALDOLAR = ?," +
                            "       DATAINICIOVIGENCIA = ?," +
                            "       DATAFIMVIGENCIA = ?," +
                            "       IDFILIAL = ?," +
                            "       IDPARCEIRO = ?," +
                            "       IDLOCAL = ?" +
                            " WHERE IDPLANODEINSUMO = ?";

            // As in the insert, the service flag is written as decimal 1 or 0 and IDPacote fills
            // IDPOTENCIALNIVELTECNOLOGICO; the plan id comes last to meet the WHERE placeholder.
            Execute(script, new object[] { IDTipoParceiro, area, potencialCompra, idNivelTec,
                                           produtPrevista, producaoFidelizada, freteCif, idVinculoImobiliario,
                                           metaCif, metaFob, metaTerceiro, potencialCompraDolar,
                                           prestacaoServico ? 1M : 0M, quantidadeServico,
                                           taxaServico, obsServico, idSafra, potencialCompraTotal,
                                           volumeTON, IDPacote, PotencialdeCompraTotalDolar,
                                           DataInicioVigencia, DataFimVigencia, idFilial,
                                           idParceiro,idLocal,
                                           idPlanoDeInsumo }, true);

        }


        /// <summary>
        /// Deletes one planned input together with its approval rows, unless one of those rows has
        /// APROVADO = 1, in which case it throws before anything is removed. Approval rows holding
        /// any other value, null included, are deleted along with the item. Returns true once the
        /// deletes have run.
        /// </summary>
        public Boolean deleteInsumoPlanejado(Int64 idinsumoplanejado)
        {
            // Used only to learn whether any approval row exists; the first row is enough for
            // that.
            AprovacaoDeInsumoPlanejado insumoPlanejado = Select<AprovacaoDeInsumoPlanejado>(" SELECT APROVADO, IDAPROVACAODEINSUMOPLANEJADO " +
                                                                                             "  FROM APROVACAODEINSUMOPLANEJADO   " +
                                                                                             "    WHERE IDINSUMOPLANEJADO = ? ", 
                                                                                             new Object[] { idinsumoplanejado }).FirstOrDefault();

            if (insumoPlanejado != null)
            {
                // The count covers every approval row of the item, not just the one fetched above,
                // so one approved row among several still blocks the delete.
                if (ExecuteScalar<int>("SELECT COUNT(1) FROM APROVACAODEINSUMOPLANEJADO WHERE IDINSUMOPLANEJADO = ? AND APROVADO = 1", new Object[] { idinsumoplanejado }, String.Empty) > 0)
                {
                    throw new Exception(" O insumo planejado foi aprovado e não pode ser removido.");
                }
                else
                    Delete("APROVACAODEINSUMOPLANEJADO", "IDINSUMOPLANEJADO", idinsumoplanejado, true);
            }

            // Runs whether or not approval rows existed, after any of them have already been
            // deleted.
            Delete("INSUMOPLANEJADO", "IDINSUMOPLANEJADO", idinsumoplanejado, true);
            return true;
        }

        /// <summary>
        /// True when at least one item of the plan uses the product; two items with the same
        /// product give a count of 2 and still just true.
        /// </summary>
        public Boolean findInsumoPlanejadoExiste(Int64 idPlanoinsumo, Int64 idProduto)
        {
           object[] param = { idPlanoinsumo, idProduto }; 

           return ExecuteScalar<int>("SELECT COUNT(IDINSUMOPLANEJADO) FROM INSUMOPLANEJADO WHERE IDPLANODEINSUMO = ? AND IDPRODUTO = ?",param,String.Empty) > 0; 


        }

        /// <summary>
        /// Inserts a planned input and writes the new id back into the object passed in, so the
        /// caller's instance carries it afterwards. MODODEAPLICACAO and IDUNIDADEDEMEDIDAQTDEST are
        /// stored as null and QUANTIDADEESTOQUE as 0 whatever the object holds; dose goes to
        /// QUANTIDADENECESSARIA and idPacoteInsumosPot to IDPACOTEINSUMOS.
        /// </summary>
        public Int64? insertInsumoPlanejado(InsumoPlanejado insumoPlanejado)
        {
            // The id is assigned before the 0 check, so after a failed insert the object is left
            // holding id 0.
            insumoPlanejado.idInsumoPlanejado = DralaTra.getInstance().getNextID("INSUMOPLANEJADO");

            if (insumoPlanejado.idInsumoPlanejado.Equals(0))
            {
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
            }
            
            // 28 columns and 28 placeholders; the value array has to keep this order.
            String script =    "INSERT INTO INSUMOPLANEJADO (IDINSUMOPLANEJADO," +
                               "                   IDPLANODEINSUMO, " + 
                               "                   IDPACOTEINSUMOS, " +
                               "                   MODODEAPLICACAO, " +
                               "                   QUANTIDADEESTOQUE, " +
                               "                   IDUNIDADEDEMEDIDAQTDEST, " +
                               "                   QUANTIDADENECESSARIA, " +
                               "                   IDUNIDADEDEMEDIDAQTD, " +
                               "                   AREA, " +
                               "                   IDUNIDADEDEMEDIDAAREA, " +
                               "                   IDPRODUTO, " +
                               "                   QUANTIDADERECOMENDADA," +
                               "                   ESTOQUEARETIRAR," +
                               "                   ESTOQUENAPROPRIEDADE," +
                               "                   NUMERODEUNIDADESDOPRODUTO, " +
                               "                   VALOR, " +
                               "                   DATAENTREGA, " + 
                               "                   DATACADASTRO," +
                               "                   DATAATUALIZACAO," +
                               "                   VALORTOTAL," +
                               "                   NUMERODEPLANTAS," +
                               "                   ESPACAMENTO," +
                               "                   FATORDECORRECAO," +
                               "                   GERMINACAO," +
                               "                   PESOMILSEMENTES," +
                               "                   SEMENTESMETROLINEAR," +
                               "                   QUANTIDADESEMENTE," +
                               "                   UTILIZACALCULADORADESEMENTE)" +
                               "            VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";

            // DATACADASTRO and DATAATUALIZACAO both receive Contexto.Instance.DataHoraAtual, so a
            // new item starts with creation and update times taken from the same context clock.
            Execute(script, new object[] { insumoPlanejado.idInsumoPlanejado, insumoPlanejado.idPlanoInsumo,
                                           insumoPlanejado.idPacoteInsumosPot, null,
                                           0M, null,
                                           insumoPlanejado.dose, insumoPlanejado.idUnidadeDeMedidaQtd, insumoPlanejado.area,
                                           insumoPlanejado.idUnidadeDeMedidaArea, insumoPlanejado.idProduto, insumoPlanejado.quantidadeRecomendada,
                                           insumoPlanejado.estoquearetirar, insumoPlanejado.estoquenapropriedade,
                                           insumoPlanejado.numeroUnidades, insumoPlanejado.valor,
                                           insumoPlanejado.dataEntrega, Contexto.Instance.DataHoraAtual,Contexto.Instance.DataHoraAtual,
                                           insumoPlanejado.planoinsumo_valortotal,insumoPlanejado.NumeroDePlantas,
                                           insumoPlanejado.Espacamento,insumoPlanejado.FatorDeCorrecao,
                                           insumoPlanejado.Germinacao,insumoPlanejado.PesoMilSementes,
                                           insumoPlanejado.SementesMetroLinear,insumoPlanejado.QuantidadeSemente,
                                           insumoPlanejado.UtilizaCalculadoraDeSemente},true);

            return insumoPlanejado.idInsumoPlanejado;
        }

        /// <summary>
        /// Rewrites every column of a planned input except its id and DATACADASTRO, stamping
        /// DATAATUALIZACAO with the context time. Like the insert, it sets MODODEAPLICACAO and
        /// IDUNIDADEDEMEDIDAQTDEST to null and QUANTIDADEESTOQUE to 0 on each call. Returns whether
        /// Execute reported more than zero rows, so an unknown id gives false.
        /// </summary>
        public Boolean updateInsumoPlanejado(InsumoPlanejado insumoPlanejado)
        {
            String script = "UPDATE INSUMOPLANEJADO SET" +
                            "                   IDPLANODEINSUMO = ?," +
                            "                   IDPACOTEINSUMOS = ?, " +
                            "                   MODODEAPLICACAO = ?, " +
                            "                   QUANTIDADEESTOQUE = ?, " +
                            "                   IDUNIDADEDEMEDIDAQTDEST = ?, " +
                            "                   QUANTIDADENECESSARIA = ?, " +
                            "                   IDUNIDADEDEMEDIDAQTD = ?, " +
                            "                   AREA = ?, " +
                            "                   IDUNIDADEDEMEDIDAAREA = ?, " +
                            "                   IDPRODUTO = ?, " +
                            "                   QUANTIDADERECOMENDADA = ?," +
                            "                   ESTOQUEARETIRAR = ?," +
                            "                   ESTOQUENAPROPRIEDADE = ?," +
                            "                   NUMERODEUNIDADESDOPRODUTO = ?, " +
                            "                   VALOR = ?, " +
                            "                   DATAENTREGA = ?,"+
                            "                   DATAATUALIZACAO = ?,"+
                            "                   VALORTOTAL = ?,"+
                            "                   NUMERODEPLANTAS = ?,"+
                            "                   ESPACAMENTO = ?,"+
                            "                   FATORDECORRECAO = ?,"+
                            "                   GERMINACAO = ?,"+
                            "                   PESOMILSEMENTES = ?,"+
                            "                   SEMENTESMETROLINEAR = ?,"+
                            "                   QUANTIDADESEMENTE = ?,"+
                            "                   UTILIZACALCULADORADESEMENTE = ?"+
                            "             WHERE IDINSUMOPLANEJADO = ?";

            // The 26 values follow the SET order, and the item id comes last to fill the WHERE
            // placeholder.
            return Execute(script, new object[] { insumoPlanejado.idPlanoInsumo,
                                                  insumoPlanejado.idPacoteInsumosPot, null,
                                                  0M, null,
                                                  insumoPlanejado.dose, insumoPlanejado.idUnidadeDeMedidaQtd,
                                                  insumoPlanejado.area, insumoPlanejado.idUnidadeDeMedidaArea,
                                                  insumoPlanejado.idProduto, insumoPlanejado.quantidadeRecomendada,
                                                  insumoPlanejado.estoquearetirar, insumoPlanejado.estoquenapropriedade,
                                                  insumoPlanejado.numeroUnidades, insumoPlanejado.valor,
                                                  insumoPlanejado.dataEntrega,Contexto.Instance.DataHoraAtual,insumoPlanejado.planoinsumo_valortotal,
                                                  insumoPlanejado.NumeroDePlantas,insumoPlanejado.Espacamento,
                                                  insumoPlanejado.FatorDeCorrecao,insumoPlanejado.Germinacao,
                                                  insumoPlanejado.PesoMilSementes,insumoPlanejado.SementesMetroLinear,
                                                  insumoPlanejado.QuantidadeSemente,insumoPlanejado.UtilizaCalculadoraDeSemente,insumoPlanejado.idInsumoPlanejado},true) > 0; 
        }

        /// <summary>
        /// One row per planned input of the plan that belongs to a package, carrying the package
        /// (POTENCIALNIVELTECNOLOGICO) fields, the item's units and package prices, the index and
        /// the plan area. Items without a package, or whose package item or package is absent, drop
        /// out through the inner joins. findPacotesDoPlanoDeInsumo reads these rows as its per-item
        /// source.
        /// </summary>
        public List<Pacote.PacoteAux> findPacotesDoPlanoDeInsumoDesmembrado(Int64 idPlanoInsumo)
        {
            // COALESCE turns absent units, package prices, index values and plan area into 0, so
            // products and comparisons on these rows never meet nulls; PNT_VALORINDEXADOR is kept
            // raw because it is used as the divisor. Several aliases appear twice with the same
            // expression.
            String script = @"SELECT                          
                                 PNT.IDPOTENCIALNIVELTECNOLOGICO AS PNT_IDPOTENCIALNIVELTECNOLOGICO,
                                 IP.IDINSUMOPLANEJADO AS IDINSUMOPLANEJADO,
                                 IP.IDPLANODEINSUMO AS IDPLANODEINSUMO,
                                 PNT.NOME AS PNT_NOME, 
                                 PNT.VALOR AS PNT_VALOR, 
                                 PNT.VALOREMDOLAR AS PNT_VALOREMDOLAR, 
                                 SAFRA.DESCRICAO AS SAFRA_DESCRICAO, 
                                 COALESCE(IP.NUMERODEUNIDADESDOPRODUTO,0) AS IP_NUMERODEUNIDADESDOPRODUTO,
                                 COALESCE(PI.PRECO,0) AS PI_PRECO, 
                                 COALESCE(PI.VALOREMDOLAR,0) AS PI_VALOREMDOLAR, 
                                 COALESCE(VALORINDEXADOR,0) AS VALORINDEXADOR,
                                 PNT.VALORINDEXADOR AS PNT_VALORINDEXADOR, 
                                 COALESCE(VALORINDEXADOR,0) AS VALORINDEXADOR,
                                 COALESCE(PLANODEINSUMO.AREA, 0) AS PLANODEINSUMO_AREA,
                                 COALESCE(IP.NUMERODEUNIDADESDOPRODUTO,0) AS IP_NUMERODEUNIDADESDOPRODUTO,
                                 COALESCE(PI.PRECO,0) AS PI_PRECO,
                                 PLANODEINSUMO.AREA AS PLANODEINSUMO_AREA, 
                                 INDEXADOR.DESCRICAO AS INDEXADOR_DESCRICAO,
                                 UM.SIGLA AS UM_SIGLA , 
                                 INDEXADOR.SIGLA AS INDEXADOR_SIGLA,
                                 PNT.VALORMINIMO AS PNT_VALORMINIMO,
                                 COALESCE(PNT.VOLUMETON, 0) AS PNT_VOLUMETON
                            FROM INSUMOPLANEJADO IP                              
                              INNER JOIN PLANODEINSUMO ON (PLANODEINSUMO.IDPLANODEINSUMO = IP.IDPLANODEINSUMO) 
                              INNER JOIN PACOTEINSUMOS PI ON (PI.IDPACOTEINSUMOS = IP.IDPACOTEINSUMOS) 
                              INNER JOIN POTENCIALNIVELTECNOLOGICO PNT ON (PNT.IDPOTENCIALNIVELTECNOLOGICO = PI.IDPOTENCIALNIVELTECNOLOGICO) 
                              INNER JOIN SAFRA ON (SAFRA.IDSAFRA = PNT.IDSAFRA) 
                              INNER JOIN UNIDADEDEMEDIDA UM ON (UM.IDUNIDADEDEMEDIDA = PLANODEINSUMO.IDUNIDADEDEMEDIDAAREA) 
                            LEFT JOIN INDEXADOR ON (INDEXADOR.IDINDEXADOR = PNT.IDINDEXADOR) 
                            WHERE IP.IDPLANODEINSUMO = ?";

            return this.Select<Pacote.PacoteAux>(script, idPlanoInsumo,"");
        }

        /// <summary>
        /// Package totals of a plan. When the visit held in RegraAtendimento has any new or changed
        /// plan not marked deleted, totals are built from the in-memory plan with this id, pricing
        /// each item from its package; otherwise SQL aggregates the stored items. Any exception is
        /// swallowed and the list returned is the empty one created first, unless a path had
        /// already finished.
        /// </summary>
        public List<Pacote> findPacotesDoPlanoDeInsumo(Int64 idPlanoInsumo)
        {
            List<Pacote> pacotes = new List<Pacote>();

            try
            {
                #region Criar uma lista de insumoPlanejado com os dados do planoDeInsumo passado por parâmetro

                // A null list means the visit has no plans in memory, and control falls through to
                // the database query.
                if (RegraAtendimento.atendimento.listPlanoDeInsumo != null) // Significa um planoDeInsumo novo.
                    if (RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => (s.novo || s.alterado) && !s.excluido).Count() > 0)
                    {
                        // Stored rows of the plan, one per packaged item; they give the package
                        // fields and index values, and serve as the fallback for any total the
                        // loop below leaves null.
                        List<Pacote.PacoteAux> resultado1 = findPacotesDoPlanoDeInsumoDesmembrado(idPlanoInsumo);

                        PlanoDeInsumo pdi = new PlanoDeInsumo();
                        Decimal? PLANODEINSUMO_AREA = null,
                                 IP_NUMERODEUNIDADESDOPRODUTO = null,
                                 IP_NUMERODEUNIDADESDOPRODUTO_VALOREMDOLAR = null,
                                 IP_NUMERODEUNIDADESDOPRODUTO_PNT_VALORINDEXADOR = null,
                                 IP_NUMERODEUNIDADESDOPRODUTO_VALORINDEXADOR_AREA = null;

                        // The in-memory plan with this id that is not deleted; when none matches,
                        // reading its area throws and the catch hands back the empty list.
                        pdi = RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => s.idPlanoDeInsumo == idPlanoInsumo && !s.excluido).FirstOrDefault();

                        PLANODEINSUMO_AREA = pdi.area; 

                        if (pdi.listInsumoPlanejado != null)
                        {
                            foreach (InsumoPlanejado ip in pdi.listInsumoPlanejado)
                            {
                                // Current price and dollar value of the item's package; an item
                                // whose package is not found is skipped and adds nothing.
                                PacoteInsumos pi = Select<PacoteInsumos>("SELECT PI.PRECO AS PRECO, PI.VALOREMDOLAR AS VALOREMDOLAR FROM PACOTEINSUMOS AS PI WHERE PI.IDPACOTEINSUMOS = ?", ip.idPacoteInsumosPot).FirstOrDefault();
                                if (pi == null)
                                    continue;

                                // Both index values come from the stored row of the same item; an
                                // item that exists only in memory has no such row, and both stay
                                // null.
                                Decimal? valorIndexadorRes = resultado1.Where(s => s.IDINSUMOPLANEJADO == ip.idInsumoPlanejado).FirstOrDefault()?.PNT_VALORINDEXADOR;
                                Decimal? valorIndexadorPeloArea = resultado1.Where(s => s.IDINSUMOPLANEJADO == ip.idInsumoPlanejado).FirstOrDefault()?.VALORINDEXADOR;

                                #region Altera VALOR
                                // Running sum of units times package price, e.g. 10 units at 5
                                // plus 4 units at 2.5 gives 60. The accumulator starts null, so
                                // '?? 0M' makes the first item start from 0, and null units count
                                // as 0.
                                IP_NUMERODEUNIDADESDOPRODUTO = (IP_NUMERODEUNIDADESDOPRODUTO ?? 0M) + (ip.numeroUnidades ?? 0M) * pi.preco;
                                #endregion

                                #region Altera VALOREMDOLAR
                                // Same running sum, with the package's dollar value in place of
                                // its price.
                                IP_NUMERODEUNIDADESDOPRODUTO_VALOREMDOLAR = (IP_NUMERODEUNIDADESDOPRODUTO_VALOREMDOLAR ?? 0M) + (ip.numeroUnidades ?? 0M) * pi.valorEmDolar;
                                #endregion

                                #region Altera VALORTOTALPORINDEXADOR
                                // The term is units times price divided by the package's index
                                // value when the item's index value is above 0, and null
                                // otherwise; a null comparison counts as false.
                                IP_NUMERODEUNIDADESDOPRODUTO_PNT_VALORINDEXADOR = IP_NUMERODEUNIDADESDOPRODUTO_PNT_VALORINDEXADOR +
                                    (valorIndexadorPeloArea > 0M ? (ip.numeroUnidades * pi.preco) / valorIndexadorRes : null);
                                #endregion

                                #region Altera valorIndexador
                                // This term is null unless both the item's index value and the
                                // in-memory plan area are above 0.
                                IP_NUMERODEUNIDADESDOPRODUTO_VALORINDEXADOR_AREA = IP_NUMERODEUNIDADESDOPRODUTO_VALORINDEXADOR_AREA +
                                             (valorIndexadorPeloArea > 0M && PLANODEINSUMO_AREA > 0M
                                                 ? ((IP_NUMERODEUNIDADESDOPRODUTO * pi.preco) / valorIndexadorRes) / (PLANODEINSUMO_AREA ?? PLANODEINSUMO_AREA)
                                                 : null);
                                #endregion
                            }
                        }

                        // Each stored row becomes a Pacote carrying its package fields and the
                        // plan totals. The totals do not vary from row to row, so rows of one
                        // package come out equal and the GroupBy below merges them into one.
                        pacotes = resultado1.Select(res =>
                        {
                            Pacote pac = new Pacote
                            {
                                idPotencialNivelTecnologico = res.PNT_IDPOTENCIALNIVELTECNOLOGICO,
                                nome = res.PNT_NOME,
                                valor = res.PNT_VALOR,
                                valorEmDolar = res.PNT_VALOREMDOLAR,
                                safra_descricao = res.SAFRA_DESCRICAO
                            };

                            // Takes the in-memory running total when one was built; otherwise sums
                            // units times package price over all stored rows. Enumerable.Sum over
                            // decimal? skips nulls and returns 0 when there is nothing to add.
                            pac.insumoPlanejado_valor = IP_NUMERODEUNIDADESDOPRODUTO ??
                                                        resultado1.Sum(s => s.IP_NUMERODEUNIDADESDOPRODUTO * s.PI_PRECO);

                            pac.insumoPlanejado_valorEmDolar = IP_NUMERODEUNIDADESDOPRODUTO_VALOREMDOLAR ??
                                                               resultado1.Sum(s => s.IP_NUMERODEUNIDADESDOPRODUTO * s.PI_VALOREMDOLAR);

                            // Total in index units: the in-memory accumulator when it is not null,
                            // otherwise the sum over stored rows of units times price divided by
                            // the index value, counting only rows with a positive index value.
                            // E.g. a cost of 60 over an index of 120 gives 0.5.
                            pac.valorTotal_por_indexador =
                                IP_NUMERODEUNIDADESDOPRODUTO_PNT_VALORINDEXADOR ??
                                resultado1.Sum(
                                    s =>
                                        s.VALORINDEXADOR > 0M
                                            ? (s.IP_NUMERODEUNIDADESDOPRODUTO * s.PI_PRECO) /
                                              s.PNT_VALORINDEXADOR
                                            : null);

                            // Per-area total in index units: the same quotient divided by the
                            // area, preferring the in-memory plan area over the stored one; rows
                            // without a positive index value and area add nothing. E.g. 0.5 over
                            // an area of 20 gives 0.025.
                            pac.valorTotal_por_indexador_por_area =
                                IP_NUMERODEUNIDADESDOPRODUTO_VALORINDEXADOR_AREA ??
                                resultado1.Sum(
                                    s =>
                                        (s.VALORINDEXADOR > 0M && (PLANODEINSUMO_AREA ?? s.PLANODEINSUMO_AREA) > 0M)
                                            ? ((s.IP_NUMERODEUNIDADESDOPRODUTO *
                                               s.PI_PRECO) / s.PNT_VALORINDEXADOR) /
                                              (PLANODEINSUMO_AREA ?? s.PLANODEINSUMO_AREA)
                                            : null);

                            #region Campos que não entram na conta

                            // Copied from the package row unchanged; these fields also form part
                            // of the grouping key below.
                            pac.indexador_descricao = res.INDEXADOR_DESCRICAO;
                            pac.indexador_valor = res.PNT_VALORINDEXADOR;
                            pac.uma_sigla = res.UM_SIGLA;
                            pac.indexador_sigla = res.INDEXADOR_SIGLA;
                            pac.valorMinimo = res.PNT_VALORMINIMO;
                            pac.planoDeInsumo_area = res.PLANODEINSUMO_AREA;

                            pac.volumeTON = res.PNT_VOLUMETON;
                            #endregion
                            return pac;

                        }).GroupBy(s => new
                        {
                            s.idPotencialNivelTecnologico,
                            s.nome,
                            s.valor,
                            s.valorEmDolar,
                            s.insumoPlanejado_valor,
                            s.safra_descricao,
                            s.indexador_descricao,
                            s.indexador_valor,
                            s.planoDeInsumo_area,
                            s.uma_sigla,
                            s.indexador_sigla,
                            s.valorMinimo,
                            s.volumeTON

                        }).Select(s => new Pacote
                        {
                            idPotencialNivelTecnologico = s.Key.idPotencialNivelTecnologico,
                            nome = s.Key.nome,
                            valor = s.Key.valor,
                            valorEmDolar = s.Key.valorEmDolar,
                            insumoPlanejado_valor = s.Key.insumoPlanejado_valor,
                            safra_descricao = s.Key.safra_descricao,
                            indexador_descricao = s.Key.indexador_descricao,
                            indexador_valor = s.Key.indexador_valor,
                            planoDeInsumo_area = s.Key.planoDeInsumo_area,
                            uma_sigla = s.Key.uma_sigla,
                            indexador_sigla = s.Key.indexador_sigla,
                            valorMinimo = s.Key.valorMinimo,
                            volumeTON = s.Key.volumeTON,
                            insumoPlanejado_valorEmDolar = s.First().insumoPlanejado_valorEmDolar,
                            valorTotal_por_indexador = s.First().valorTotal_por_indexador,
                            valorTotal_por_indexador_por_area = s.First().valorTotal_por_indexador_por_area

                        }).ToList();

                        // Returning here means the database aggregation runs only when no
                        // in-memory plan is new or changed.
                        return pacotes;
                    }
                #endregion

                #region Se não priorizar pelo objeto e priorizar pelo banco
                // Database path: one row per package, summing units times package price, and units
                // times dollar value, over the package's items with absent numbers read as 0. The
                // index totals divide that sum by the package's index value, and then by the plan
                // area, only when those are positive; otherwise they are null. E.g. items of 10 by
                // 5 and 4 by 2.5 sum to 60, which over an index of 120 gives 0.5 and over an area
                // of 20 gives 0.025.
                String script = @"SELECT PNT.IDPOTENCIALNIVELTECNOLOGICO,
                                 PNT.NOME, 
                                 PNT.VALOR, 
                                 PNT.VALOREMDOLAR, 
                                 PNT.VOLUMETON, 
                                 SAFRA.DESCRICAO AS SAFRA_DESCRICAO, 
                                 SUM(COALESCE(IP.NUMERODEUNIDADESDOPRODUTO,0) * COALESCE(PI.PRECO,0)) AS INSUMOPLANEJADO_VALOR, 
                                 SUM(COALESCE(IP.NUMERODEUNIDADESDOPRODUTO,0) * COALESCE(PI.VALOREMDOLAR,0)) AS INSUMOPLANEJADO_VALOREMDOLAR, 
                                 CASE WHEN COALESCE(VALORINDEXADOR,0) > 0 
                                  THEN (SUM(COALESCE(IP.NUMERODEUNIDADESDOPRODUTO,0) * COALESCE(PI.PRECO,0)) / PNT.VALORINDEXADOR) 
                                   ELSE NULL END AS CUSTO_TOTAL_POR_INDEXADOR, 
                                 CASE WHEN COALESCE(VALORINDEXADOR,0) > 0 AND COALESCE(PLANODEINSUMO.AREA, 0) > 0 
                                   THEN (((SUM(COALESCE(IP.NUMERODEUNIDADESDOPRODUTO,0) * COALESCE(PI.PRECO,0)) / PNT.VALORINDEXADOR))/PLANODEINSUMO.AREA) 
                                     ELSE NULL END AS CUSTO_TOTAL_POR_INDEXADOR_POR_AREA, 
                               INDEXADOR.DESCRICAO AS INDEXADOR_DESCRICAO,
                               PNT.VALORINDEXADOR AS PNT_VALORINDEXADOR,
                               UM.SIGLA AS UMA_SIGLA, 
                               INDEXADOR.SIGLA AS INDEXADOR_SIGLA,
                               IP.IDINSUMOPLANEJADO AS IDINSUMOPLANEJADO
                            FROM INSUMOPLANEJADO IP 
                              INNER JOIN PLANODEINSUMO ON (PLANODEINSUMO.IDPLANODEINSUMO = IP.IDPLANODEINSUMO) 
                              INNER JOIN PACOTEINSUMOS PI ON (PI.IDPACOTEINSUMOS = IP.IDPACOTEINSUMOS) 
                              INNER JOIN POTENCIALNIVELTECNOLOGICO PNT ON (PNT.IDPOTENCIALNIVELTECNOLOGICO = PI.IDPOTENCIALNIVELTECNOLOGICO) 
                              INNER JOIN SAFRA ON (SAFRA.IDSAFRA = PNT.IDSAFRA) 
                              INNER JOIN UNIDADEDEMEDIDA UM ON (UM.IDUNIDADEDEMEDIDA = PLANODEINSUMO.IDUNIDADEDEMEDIDAAREA) 
                             LEFT JOIN INDEXADOR ON (INDEXADOR.IDINDEXADOR = PNT.IDINDEXADOR) 
                            WHERE IP.IDPLANODEINSUMO = ? 
                            GROUP BY PNT.IDPOTENCIALNIVELTECNOLOGICO, PNT.NOME, PNT.VALOR, PNT.VALOREMDOLAR, PNT.VOLUMETON, SAFRA.DESCRICAO, 
                            INDEXADOR.DESCRICAO, PNT.VALORINDEXADOR, PLANODEINSUMO.AREA, UM.SIGLA, INDEXADOR.SIGLA, PNT.VALORMINIMO  ";

                pacotes = Select<Pacote>(script, new object[] { idPlanoInsumo }, " ");
                #endregion
            }
            catch (Exception)
            {
            }

            // Reached after the database path or after an exception; in the latter case the list
            // is the empty one created at the start.
            return pacotes;
        }

        /// <summary>
        /// Start date of the visit that owns a plan, tried in three steps: the stored plan joined
        /// to its visit; then the plan found in the in-memory visit, whose visit is loaded by id;
        /// finally the start date of the in-memory visit itself.
        /// </summary>
        public DateTime findDataAtendimento(Int64 idPlanoInsumo)
        {
            var atendimento = Select<Atendimento>(@"SELECT A.IDATENDIMENTO, A.DATAINICIO 
                           FROM ATENDIMENTO A 
                          INNER JOIN PLANODEINSUMO P ON P.IDATENDIMENTO = A.IDATENDIMENTO AND P.IDPLANODEINSUMO = ? ", new object[] { idPlanoInsumo }).FirstOrDefault();

            if (atendimento == null)
            {
                // Covers plans that have no stored row but are in the in-memory visit's list.
                var plano = RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => s.idPlanoDeInsumo == idPlanoInsumo).FirstOrDefault();

                if (plano != null)
                    atendimento = AtendimentoRepository.Instance.GetPorID(plano.idAtendimento.Value);

                // When neither source yields a visit, the current in-memory visit's start date is
                // returned.
                if (atendimento == null)
                    return RegraAtendimento.atendimento.dataInicio;
            }

            return atendimento.dataInicio;
        }

        /// <summary>
        /// Area-weighted average of expected productivity over the partner's plans for one harvest
        /// and property link. E.g. area 10 at 60 and area 30 at 40 give (600 + 1200) / 40 = 45. A
        /// null area adds nothing above the line but 1 below it, a null productivity counts as 0,
        /// and no matching plans give 0 through the outer COALESCE.
        /// </summary>
        public Decimal GetProdutividadePlanoPorParceiroSafraEPropriedade(Int64 IDParceiro, Int64 IDSafra, Int64 IDVinculoImobiliario)
        {
            // Order matches the placeholders: partner, harvest, property link.
            object[] Param = {IDParceiro, IDSafra, IDVinculoImobiliario};

            return ExecuteScalar<Decimal>(@"SELECT COALESCE(SUM(COALESCE(PRODUTIVIDADEPREVISTA, 0) * (COALESCE(AREA, 0))) / SUM(COALESCE(AREA, 1)), 0) AS PRODUTIVIDADEPREVISTA
                                             FROM PLANODEINSUMO PI 
                                            WHERE PI.IDPARCEIRO = ? 
                                              AND PI.IDSAFRA = ? 
                                              AND PI.IDVINCULOIMOBILIARIO = ?", Param, "");
        }
        /// <summary>
        /// Same weighted average without the property link condition, so every plan of the partner
        /// in the harvest counts.
        /// </summary>
        public Decimal GetProdutividadePlanoPorParceiroESafra(Int64 IDParceiro, Int64 IDSafra)
        {
            Object[] Param = {IDParceiro, IDSafra};

            return ExecuteScalar<Decimal>(@"SELECT COALESCE(SUM(COALESCE(PRODUTIVIDADEPREVISTA,0) * (COALESCE(AREA,0))) / SUM(COALESCE(AREA,1)), 0) AS PRODUTIVIDADEPREVISTA
                                  FROM PLANODEINSUMO PI 
                                  WHERE PI.IDPARCEIRO = ? 
                                    AND PI.IDSAFRA = ?", Param, String.Empty);

        }

        /// <summary>
        /// Plans the current user may see, each filter optional: idParceiro -1 means any partner
        /// the user can reach, and a null date or harvest drops that filter. The partner must
        /// belong to the current business group from MobileContext. With a date given, only visits
        /// starting exactly at that value match.
        /// </summary>
        public List<PlanoDeInsumo> findPlanoDeInsumoPorDataAtendimentoESafraEParceiro(DateTime? data, Int64? idSafra, Int64? idParceiro = -1)
        {
           

            // SQLite numbers parameters by first appearance: @IDGRUPOEMPRESARIAL takes 1, the four
            // ? of the local subquery take 2 to 5, @IDPARCEIRO, @DATAATENDIMENTO and @IDSAFRA take
            // 6 to 8 and are reused at each later mention, and the eight ? of the partner subquery
            // take 9 to 16. This array follows that numbering, so moving any part of the query
            // changes which value each slot receives.
            var parametros = new object[] {
                MobileContext.Instance.getIdGrupoEmpresarial(),
                MobileContext.Instance.getIdUsuario(),
                MobileContext.Instance.getIdUsuario(),
                MobileContext.Instance.getIdUsuario(),
                MobileContext.Instance.getIdUsuario(),
                idParceiro,
                data,
                idSafra,
                MobileContext.Instance.getIdUsuario(),
                MobileContext.Instance.getIdUsuario(),
                MobileContext.Instance.getIdUsuario(),
                MobileContext.Instance.getIdUsuario(),
                MobileContext.Instance.getIdUsuario(),
                MobileContext.Instance.getIdUsuario(),
                MobileContext.Instance.getIdUsuario(),
                MobileContext.Instance.getIdUsuario()
                
            };
            
            // DISTINCT is needed because joining the partner's locals and their property links
            // repeats a plan once per match. LP holds the user's locals: granted directly, through
            // a region's cities, through a region's locals, or through a branch, each requiring
            // the grant valid today and the user inside a technician or seller period. The partner
            // subquery takes owners of those locals plus their superior partners. The last
            // condition keeps plans with no property, a property on one of the partner's locals,
            // or one on a local of a partner placed under this partner.
            var query = @"SELECT DISTINCT PDI.IDPLANODEINSUMO, 
                                        PDI.IDATENDIMENTO,
                                        PDI.AREA, 
                                        PDI.AREA || ' ' || UM.SIGLA AS AREAUN,
                                        PDI.IDSAFRA, 
                                        S.DESCRICAO AS SAFRA, 
                                        DATALIMITEINSUMOS,
                                        COALESCE(BLOQUEARINSUMOS, 0) AS BLOQUEARINSUMOS,
                                        PDI.POTENCIALDECOMPRA, 
                                        PDI.IDNIVELTECNOLOGICO, 
                                        NT.DESCRICAO AS NIVELTECNOLOGICO, 
                                        UM.SIGLA AS UNIDADEDEMEDIDAAREA, 
                                        IDUNIDADEDEMEDIDAAREA, 
                                        PDI.PRODUTIVIDADEPREVISTA, 
                                        PDI.PRODUCAOFIDELIZADA, 
                                        PDI.FRETECIF, 
                                        PDI.IDPROPRIEDADE, 
                                        P.DESCRICAO AS PROPRIEDADE, 
                                        PDI.METACIF, 
                                        PDI.METAFOB, 
                                        PDI.METATERCEIRO, 
                                        PDI.POTENCIALDECOMPRADOLAR,  
                                        PDI.PRESTACAOSERVICO, 
                                        PDI.QUANTIDADESERVICO, 
                                        PDI.TAXASERVICO, 
                                        PDI.OBSERVACAOSERVICO,
                                        A.DATAINICIO,
                                        U.NOME AS USUARIO,
                                        PAR.IDPARCEIRO,
                                        PAR.NOME PARCEIRO,
                                        PDI.DATAINICIOVIGENCIA,
                                        PDI.DATAFIMVIGENCIA,
                                        CULT.IDCULTURA,
                                        CULT.DESCRICAO AS CULTURA, 
                                        PDI. POTENCIALDECOMPRATOTAL, 
                                        (PDI.AREA * PDI.PRODUTIVIDADEPREVISTA) AS PRODUTIVIDADEPREVISTATOTAL,
                                        COALESCE(PDI.VOLUMETON, 0) AS VOLUMETON,
                                        PDI.POTENCIALDECOMPRATOTALDOLAR
                                   FROM PLANODEINSUMO PDI
                                  INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = PDI.IDATENDIMENTO
                                  INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = A.IDPARCEIRO AND PAR.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                  INNER JOIN USUARIO U ON U.IDUSUARIO = A.IDUSUARIO
                                  INNER JOIN SAFRA S ON S.IDSAFRA = PDI.IDSAFRA
                                  INNER JOIN LOCAL ON (LOCAL.IDPARCEIRO = PAR.IDPARCEIRO)
                                  INNER JOIN 


--ABRE SP_LOCALPORUSUARIO
(SELECT DISTINCT L.IDLOCAL
                 FROM USUARIOLOCAL UL
                INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                    AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                      AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,DATE(CURRENT_DATE)))
                                      OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                      AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,DATE(CURRENT_DATE))))
                WHERE DATE(CURRENT_DATE) BETWEEN COALESCE(UL.DATAINICIOVIGENCIA, DATE(CURRENT_DATE)) AND COALESCE(UL.DATAFIMVIGENCIA, DATE(CURRENT_DATE))
                  AND U.IDUSUARIO = ?

               UNION 

               SELECT DISTINCT L.IDLOCAL
                 FROM CIDADEREGIAO CR
                INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                INNER JOIN REGIAO R ON CR.IDREGIAO = R.IDREGIAO
                INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                           AND DATE(CURRENT_DATE) BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA,DATE(CURRENT_DATE))
                INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO 
                                    AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                      AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,DATE(CURRENT_DATE)))
                                      OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                      AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,DATE(CURRENT_DATE))))
                WHERE CR.ENVIAPARCEIROS = 1
                  AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                  AND U.IDUSUARIO = ?

               UNION

               SELECT DISTINCT L.IDLOCAL
                 FROM REGIAOLOCAL RL 
                INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO
                INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                           AND DATE(CURRENT_DATE) BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA,DATE(CURRENT_DATE))
                INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                    AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                      AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,DATE(CURRENT_DATE)))
                                      OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                     AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,DATE(CURRENT_DATE))))
                WHERE DATE(CURRENT_DATE) BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, DATE(CURRENT_DATE))
                  AND U.IDUSUARIO = ?

                UNION 

                SELECT DISTINCT L.IDLOCAL 
                  FROM USUARIOFILIAL UF 
                 INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                 INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                     AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                       AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,DATE(CURRENT_DATE)))
                                       OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                       AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,DATE(CURRENT_DATE))))
                 WHERE UF.ENVIAUSUARIOS = 1 
                   AND DATE(CURRENT_DATE) BETWEEN UF.DATAINICIOVIGENCIA AND COALESCE(UF.DATAFIMVIGENCIA, DATE(CURRENT_DATE))
                   AND U.IDUSUARIO = ?)
--FECHA SP_LOCALPORUSUARIO


LP ON LP.IDLOCAL = LOCAL.IDLOCAL
                                   LEFT JOIN CULTURA CULT ON S.IDCULTURA = CULT.IDCULTURA
                                   LEFT JOIN NIVELTECNOLOGICO NT ON NT.IDNIVELTECNOLOGICO = PDI.IDNIVELTECNOLOGICO
                                   LEFT JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PDI.IDUNIDADEDEMEDIDAAREA                                   
                                   LEFT JOIN VINCULOIMOBILIARIO ON (LOCAL.IDLOCAL = VINCULOIMOBILIARIO.IDLOCAL)
                                   LEFT JOIN PROPRIEDADE P ON (P.IDPROPRIEDADE = PDI.IDPROPRIEDADE)                                
                                  WHERE (@IDPARCEIRO = -1 OR A.IDPARCEIRO = @IDPARCEIRO)
                                    AND (@DATAATENDIMENTO IS NULL OR A.DATAINICIO = @DATAATENDIMENTO)
                                    AND (@IDSAFRA IS NULL or PDI.IDSAFRA = @IDSAFRA)
                                    AND (@IDPARCEIRO <> -1 OR PAR.IDPARCEIRO IN (SELECT IDPARCEIRO FROM 


--ABRE SP_PARCEIROPORUSUARIO
(SELECT F.IDPARCEIRO FROM (SELECT P.IDPARCEIRO 
                  FROM PARCEIRO P
                 INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO
                 INNER JOIN 


(
SELECT DISTINCT L.IDLOCAL
                 FROM USUARIOLOCAL UL
                INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                    AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                      AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,DATE(CURRENT_DATE)))
                                      OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                      AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,DATE(CURRENT_DATE))))
                WHERE DATE(CURRENT_DATE) BETWEEN COALESCE(UL.DATAINICIOVIGENCIA, DATE(CURRENT_DATE)) AND COALESCE(UL.DATAFIMVIGENCIA, DATE(CURRENT_DATE))
                  AND U.IDUSUARIO = ?

               UNION 

               SELECT DISTINCT L.IDLOCAL
                 FROM CIDADEREGIAO CR
                INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                INNER JOIN REGIAO R ON CR.IDREGIAO = R.IDREGIAO
                INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                           AND DATE(CURRENT_DATE) BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA,DATE(CURRENT_DATE))
                INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO 
                                    AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                      AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,DATE(CURRENT_DATE)))
                                      OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                      AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,DATE(CURRENT_DATE))))
                WHERE CR.ENVIAPARCEIROS = 1
                  AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                  AND U.IDUSUARIO = ?

               UNION

               SELECT DISTINCT L.IDLOCAL
                 FROM REGIAOLOCAL RL 
                INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO
                INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                           AND DATE(CURRENT_DATE) BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA,DATE(CURRENT_DATE))
                INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                    AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                      AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,DATE(CURRENT_DATE)))
                                      OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                     AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,DATE(CURRENT_DATE))))
                WHERE DATE(CURRENT_DATE) BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, DATE(CURRENT_DATE))
                  AND U.IDUSUARIO = ?

                UNION 

                SELECT DISTINCT L.IDLOCAL 
                  FROM USUARIOFILIAL UF 
                 INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                 INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                     AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                       AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,DATE(CURRENT_DATE)))
                                       OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                       AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,DATE(CURRENT_DATE))))
                 WHERE UF.ENVIAUSUARIOS = 1 
                   AND DATE(CURRENT_DATE) BETWEEN UF.DATAINICIOVIGENCIA AND COALESCE(UF.DATAFIMVIGENCIA, DATE(CURRENT_DATE))
                   AND U.IDUSUARIO = ?
                 )
                  LPU ON LPU.IDLOCAL = L.IDLOCAL) F
UNION
SELECT PS.IDPARCEIRO
  FROM PARCEIRO P
 INNER JOIN PARCEIRO PS ON PS.IDPARCEIRO = P.IDPARCEIROSUPERIOR
 WHERE P.IDPARCEIRO IN (SELECT F.IDPARCEIRO FROM (SELECT P.IDPARCEIRO 
                  FROM PARCEIRO P
                 INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO
                 INNER JOIN 
                 (
                 
SELECT DISTINCT L.IDLOCAL
                 FROM USUARIOLOCAL UL
                INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                    AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                      AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,DATE(CURRENT_DATE)))
                                      OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                      AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,DATE(CURRENT_DATE))))
                WHERE DATE(CURRENT_DATE) BETWEEN COALESCE(UL.DATAINICIOVIGENCIA, DATE(CURRENT_DATE)) AND COALESCE(UL.DATAFIMVIGENCIA, DATE(CURRENT_DATE))
                  AND U.IDUSUARIO = ?

               UNION 

               SELECT DISTINCT L.IDLOCAL
                 FROM CIDADEREGIAO CR
                INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                INNER JOIN REGIAO R ON CR.IDREGIAO = R.IDREGIAO
                INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                           AND DATE(CURRENT_DATE) BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA,DATE(CURRENT_DATE))
                INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO 
                                    AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                      AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,DATE(CURRENT_DATE)))
                                      OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                      AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,DATE(CURRENT_DATE))))
                WHERE CR.ENVIAPARCEIROS = 1
                  AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                  AND U.IDUSUARIO = ?

               UNION

               SELECT DISTINCT L.IDLOCAL
                 FROM REGIAOLOCAL RL 
                INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO
                INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                           AND DATE(CURRENT_DATE) BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA,DATE(CURRENT_DATE))
                INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                    AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                      AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,DATE(CURRENT_DATE)))
                                      OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                     AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,DATE(CURRENT_DATE))))
                WHERE DATE(CURRENT_DATE) BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, DATE(CURRENT_DATE))
                  AND U.IDUSUARIO = ?

                UNION 

                SELECT DISTINCT L.IDLOCAL 
                  FROM USUARIOFILIAL UF 
                 INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                 INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                     AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                       AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,DATE(CURRENT_DATE)))
                                       OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                       AND DATE(CURRENT_DATE) BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,DATE(CURRENT_DATE))))
                 WHERE UF.ENVIAUSUARIOS = 1 
                   AND DATE(CURRENT_DATE) BETWEEN UF.DATAINICIOVIGENCIA AND COALESCE(UF.DATAFIMVIGENCIA, DATE(CURRENT_DATE))
                   AND U.IDUSUARIO = ?
                 )

                  LPU ON LPU.IDLOCAL = L.IDLOCAL) F))
--FECHA SP_PARCEIROPORUSUARIO



))
                                    AND ((PDI.IDPROPRIEDADE IS NULL) OR 
                                         (PDI.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE) OR
                                         (PDI.IDPROPRIEDADE = (SELECT V1.IDPROPRIEDADE 
                                                                 FROM VINCULOIMOBILIARIO V1
                                                                INNER JOIN LOCAL L1 ON (L1.IDLOCAL = V1.IDLOCAL)
                                                                INNER JOIN PARCEIRO PA1 ON PA1.IDPARCEIRO = L1.IDPARCEIRO AND PA1.IDPARCEIROSUPERIOR = PAR.IDPARCEIRO
                                                                WHERE V1.IDPROPRIEDADE = PDI.IDPROPRIEDADE)))
                                  ORDER BY S.DESCRICAO DESC, 
                                           PDI.AREA ASC";

            // The ordering argument is empty because the ORDER BY is already part of the query
            // text.
            return this.Select<PlanoDeInsumo>(query, parametros,"");
        }

        /// <summary>
        /// Totals per culture for a plan: area, purchase potential and planned input value. When
        /// the in-memory visit has any new or changed plan not marked deleted, totals come from the
        /// in-memory plan with idPlanoInsumo; otherwise from SQL over stored rows, which carry
        /// CARREGAMENTO_BANCO 1.
        /// </summary>
        public List<PlanoDeInsumo> findTotaisCultura(Int64? idSafra, Int64? idParceiro, Int64? idPlanoInsumo)
        {
            #region Criar uma lista de insumoPlanejado com os dados do planoDeInsumo passado por parâmetro
            if (RegraAtendimento.atendimento.listPlanoDeInsumo != null)
            {
                if (RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => (s.novo || s.alterado) && !s.excluido).Count() > 0)
                {
                    PlanoDeInsumo plano = null;

                    plano = RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => s.idPlanoDeInsumo == idPlanoInsumo && !s.excluido).FirstOrDefault();

                    List<PlanoDeInsumo> RetornoApp = new List<PlanoDeInsumo>();

                    if (plano.listInsumoPlanejado != null)
                    {
                        foreach (InsumoPlanejado ip in plano.listInsumoPlanejado)
                        {
                            // Package price of the item, or null when its package is not found, in
                            // which case the item's own value is used below.
                            PacoteInsumos pi = Select<PacoteInsumos>("SELECT PI.PRECO AS PRECO FROM PACOTEINSUMOS AS PI WHERE PI.IDPACOTEINSUMOS = ?", ip.idPacoteInsumosPot).FirstOrDefault();
                            
                            // The culture is looked up from the idSafra argument, which is the
                            // same for every item, so all items of the loop add to a single
                            // culture total.
                            PlanoDeInsumo cultura = Select<PlanoDeInsumo>("SELECT C.DESCRICAO AS CULTURA FROM CULTURA C INNER JOIN SAFRA USING(IDCULTURA)WHERE IDSAFRA = ?", idSafra).FirstOrDefault();

                            // Finds the running total for that culture and creates a zeroed one
                            // the first time the culture is seen.
                            PlanoDeInsumo retorno = RetornoApp.Find(m => m.cultura_descricao == cultura.cultura_descricao);

                            if (retorno == null)
                            {
                                retorno = new PlanoDeInsumo();
                                retorno.potencial_compra = 0;
                                retorno.insumoPlanejado_valor = 0;
                                retorno.area = 0;
                                retorno.cultura_descricao = cultura.cultura_descricao;
                                RetornoApp.Add(retorno);
                            }
                            // Adds units times unit price, e.g. 8 units at 12.5 add 100.
                            if (pi != null)
                            {
                                retorno.insumoPlanejado_valor = retorno.insumoPlanejado_valor + (ip.numeroUnidades * pi.preco);
                            }
                            else
                            {
                                retorno.insumoPlanejado_valor = retorno.insumoPlanejado_valor + (ip.numeroUnidades * ip.valor);
                            }
                            // Potential and area belong to the plan, not to an item, so they are
                            // added only once, on the first item; the potential is added only when
                            // potencialDeCompra is set.
                            if (plano.potencialDeCompra != null && ip == plano.listInsumoPlanejado.First())
                            {
                                retorno.potencial_compra = retorno.potencial_compra + plano.potencialDeCompraTotal;
                            }
                            if (ip == plano.listInsumoPlanejado.First())
                                retorno.area = retorno.area + plano.area;
                        }
                    }

                    // A plan with no items yields an empty list, so neither area nor potential is
                    // reported in that case.
                    return RetornoApp;
                }
            }
            #endregion

            // Database path: the plan's culture with its area, total purchase potential (0 when
            // null) and the sum of its items' VALORTOTAL; the left join on items gives 0 for a
            // plan without items. Grouping on every column except the sum leaves one row per plan
            // and culture. X is the given harvest, and the culture filter takes cultures of
            // harvests matched to X by comparing parts of their descriptions, or of the given
            // harvest itself. Values fill placeholders in order: harvest, harvest, partner, plan.
            return this.Select<PlanoDeInsumo>(@"SELECT C.IDCULTURA,
                                        C.DESCRICAO CULTURA, 
                                        PDI.IDPLANODEINSUMO,
                                        PDI.AREA,
                                        COALESCE(PDI.POTENCIALDECOMPRATOTAL, 0) POTENCIAL_COMPRA,
                                        UMA.SIGLA,
                                        SUM(COALESCE(IP.VALORTOTAL, 0)) INSUMOPLANEJADO_VALOR,
                                        1 AS CARREGAMENTO_BANCO
                                   FROM PLANODEINSUMO PDI
                                  INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = PDI.IDATENDIMENTO
                                  INNER JOIN PARCEIRO PPA ON A.IDPARCEIRO = PPA.IDPARCEIRO
                                  INNER JOIN SAFRA X ON X.IDSAFRA = ?
                                  INNER JOIN SAFRA S ON S.IDSAFRA = PDI.IDSAFRA
                                                    AND S.IDCULTURA IN (SELECT IDCULTURA 
                                                                          FROM SAFRA S 
                                                                         WHERE (CAST(SUBSTR(X.DESCRICAO, '/', 1) AS DECIMAL) = CAST(SUBSTR(S.DESCRICAO, '/', 1) AS DECIMAL)
                                                                            AND CAST(SUBSTR(SUBSTR(X.DESCRICAO, '/', 2), 0, 3) AS DECIMAL) = CAST(SUBSTR(SUBSTR(S.DESCRICAO, '/', 2), 0, 3) AS DECIMAL))
                                                                            OR S.IDSAFRA = ?)
                                  INNER JOIN CULTURA C ON C.IDCULTURA = S.IDCULTURA
                                  INNER JOIN UNIDADEDEMEDIDA UMA ON UMA.IDUNIDADEDEMEDIDA = PDI.IDUNIDADEDEMEDIDAAREA
                                   LEFT JOIN INSUMOPLANEJADO IP ON IP.IDPLANODEINSUMO = PDI.IDPLANODEINSUMO
                                   LEFT JOIN PACOTEINSUMOS PI ON PI.IDPACOTEINSUMOS = IP.IDPACOTEINSUMOS
                                   LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = IP.IDPRODUTO 
                                                            AND CURRENT_DATE BETWEEN PP.DATAINICIAL AND COALESCE(PP.DATAFINAL, CURRENT_DATE)
                                  WHERE PPA.IDPARCEIRO = ?
                                    AND PDI.IDPLANODEINSUMO = ?
                                  GROUP BY 1, 2, 3, 4, 5, 6, 8
                                  ORDER BY 2", new object[] { idSafra, idSafra,idParceiro, idPlanoInsumo });
        }


        /// <summary>
        /// Planned inputs of one plan with product, unit and price details, sorted by product
        /// description; PRECO prefers the package price over the product price row valid today. The
        /// plan id is written into the SQL text as a number, so no parameters are bound. The class
        /// joins add no columns but can repeat an item per product class, and DISTINCT folds those
        /// repeats back into one row.
        /// </summary>
        public List<InsumoPlanejado> GetInsumoPlanejadoPorPlanoDeInsumoSafra(Int64 IDPlanoDeInsumo, Int64 IDSafra)
        {
            String Query = @"SELECT DISTINCT IP.IDINSUMOPLANEJADO AS IDINSUMOPLANEJADO, 
                                                      IP.IDPLANODEINSUMO AS IDPLANODEINSUMO,
                                                      IP.IDPACOTEINSUMOS AS IDPACOTEINSUMOS, 
                                                      S.IDSAFRA AS IDSAFRA,
                                                      S.DESCRICAO AS SAFRA, 
                                                      P.IDPRODUTO AS IDPRODUTO, 
                                                      P.CODIGO AS CODIGO_PRODUTO,
                                                      P.DESCRICAO AS PRODUTO,
                                                      P.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO,
                                                      P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA,
                                                      UMP.SIGLA AS UNIDADEDEMEDIDAPADRAO,
                                                      UMPV.SIGLA AS UNIDADEDEMEDIDAVENDA,
                                                      P.QUANTIDADEAPRESENTACAO AS PRODUTO_QUANTIDADEAPRESENTACAO,
                                                      IP.NUMERODEUNIDADESDOPRODUTO AS NUMERODEUNIDADESDOPRODUTO, 
                                                      IP.QUANTIDADEESTOQUE AS QUANTIDADEESTOQUE,
                                                      IP.IDUNIDADEDEMEDIDAQTD  AS IDUNIDADEDEMEDIDAQTD,
                                                      UMQ.SIGLA AS SIGLAQTD, 
                                                      IP.QUANTIDADENECESSARIA AS QUANTIDADENECESSARIA, 
                                                      IP.AREA AS AREA, 
                                                      IP.IDUNIDADEDEMEDIDAAREA,
                                                      UMA.SIGLA AS SIGLAAREA, 
                                                      COALESCE(PI.PRECO, PP.VALOR) AS PRECO,
                                                      COALESCE(PI.VALOREMDOLAR, PP.VALOREMDOLAR) AS VALOREMDOLAR, 
                                                      PI.QUANTIDADEMINIMA AS QUANTIDADEMINIMA, 
                                                      IP.DATAENTREGA AS DATAENTREGA,
                                                      ROUND(IP.QUANTIDADENECESSARIA * IP.AREA, 2) TOTAL,
                                                      COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                                      UMP.SIGLA AS UNIDADEDEMEDIDAPADRAO,
                                                      UMPV.SIGLA AS UNIDADEDEMEDIDAVENDA,
                                                      IP.QUANTIDADERECOMENDADA AS QUANTIDADERECOMENDADA,
                                                      IP.ESTOQUEARETIRAR AS ESTOQUEARETIRAR,
                                                      IP.ESTOQUENAPROPRIEDADE AS ESTOQUENAPROPRIEDADE,
                                                      IP.VALORTOTAL AS PLANOINSUMO_VALORTOTAL
                                                 FROM INSUMOPLANEJADO IP
                                                INNER JOIN PLANODEINSUMO PDI USING(IDPLANODEINSUMO) 
                                                INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO) 
                                                INNER JOIN SAFRA S USING(IDSAFRA) 
                                                INNER JOIN PRODUTO P USING(IDPRODUTO)
                                                 LEFT JOIN PRODUTOCLASSE PC USING(IDPRODUTO)
                                                 LEFT JOIN CLASSEDEPRODUTO CDP USING(IDCLASSEDEPRODUTO)
                                                INNER JOIN UNIDADEDEMEDIDA UMQ ON UMQ.IDUNIDADEDEMEDIDA = IP.IDUNIDADEDEMEDIDAQTD
                                                INNER JOIN UNIDADEDEMEDIDA UMA ON UMA.IDUNIDADEDEMEDIDA = IP.IDUNIDADEDEMEDIDAAREA
                                                 LEFT JOIN UNIDADEDEMEDIDA UMP ON UMP.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA
                                                 LEFT JOIN UNIDADEDEMEDIDA UMPV ON UMPV.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                                                 LEFT JOIN PACOTEINSUMOS PI ON PI.IDPACOTEINSUMOS = IP.IDPACOTEINSUMOS
                                                 LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = P.IDPRODUTO 
                                                                          AND DATE(PP.DATAINICIAL) <= CURRENT_DATE 
                                                                          AND COALESCE(PP.DATAFINAL, CURRENT_DATE) >= CURRENT_DATE
                                                WHERE PDI.IDPLANODEINSUMO = " + IDPlanoDeInsumo + @"
                                                ORDER BY P.DESCRICAO";

            // Null arguments and an empty ordering argument, since both the filter and the ORDER
            // BY are already in the text.
            return this.Select<InsumoPlanejado>(Query, null, "");
        }


        /// <summary>
        /// True when at least one PVPEDIDO row with SITUACAO 8 refers to the plan. The count comes
        /// back as a single row whose quant field is read, and a null result from Select reads as
        /// 0.
        /// </summary>
        public bool VerificaVinculoComPedido(Int64 IDPlanoInsumo)
        {
            string query = @"SELECT COUNT(1) AS QUANT FROM PLANODEINSUMO 
                        INNER JOIN PVPEDIDO ON PLANODEINSUMO.IDPLANODEINSUMO = PVPEDIDO.IDPLANODEINSUMO
                    WHERE PVPEDIDO.IDPLANODEINSUMO = " + IDPlanoInsumo + " AND PVPEDIDO.SITUACAO = 8";
            var data = Select<teste>(query, null, "");
            return (data?[0].quant ?? 0) > 0;
        }

        /// <summary>
        /// Inserts a silo delivery row under a fresh id and writes that id back into the object
        /// passed in; a 0 from getNextID throws before anything is written.
        /// </summary>
        public Int64? insertOriginacao(Originacao originacao)
        {
            originacao.IDOriginacao = DralaTra.getInstance().getNextID("ORIGINACAO");

            if (originacao.IDOriginacao.Equals(0))
            {
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
            }

            String script = @"INSERT INTO ORIGINACAO (IDORIGINACAO,
                                                    IDSILO,
                                                    IDPLANODEINSUMO,
                                                    PERCENTUALAENTREGAR,
                                                    QUANTIDADEAENTREGAR)
                                            VALUES (?, ?, ?, ?, ?)";
            
            Execute(script, new object[] { originacao.IDOriginacao, originacao.IDSilo, originacao.IDPlanoInsumo,
                                            originacao.PercentualaEntregar, originacao.QuantidadeaEntregar },true);

            return originacao.IDOriginacao;
        }

        /// <summary>
        /// Changes the silo, percentage and quantity of an existing row; the plan the row belongs
        /// to stays as it is. Returns whether Execute reported more than zero rows, so an unknown
        /// id gives false.
        /// </summary>
        public Boolean updateOriginacao(Originacao originacao)
        {
            String script = @"UPDATE ORIGINACAO SET
                                            IDSILO = ?,
                                            PERCENTUALAENTREGAR = ?, 
                                            QUANTIDADEAENTREGAR = ?
                                      WHERE IDORIGINACAO = ?";

            return Execute(script, new object[] { originacao.IDSilo, originacao.PercentualaEntregar, originacao.QuantidadeaEntregar,
                                                  originacao.IDOriginacao },true) > 0;
        }

        /// <summary>
        /// Deletes the single row by its own id and returns true whenever Delete does not throw.
        /// </summary>
        public Boolean deleteOriginacao(Int64 idOriginacao)
        {
            Delete("ORIGINACAO", "IDORIGINACAO", idOriginacao, true);
            return true;
        }
            /// <summary>
        /// Row of the package checks below: a text to show.
        /// </summary>
        public class TextoVerificacao
        {
            /// <summary>
            /// Each check query below names its single output column TEXTO, and this mapping places
            /// it in the property.
            /// </summary>
            [SQLite.Column("TEXTO")]
            public string texto { get; set; }
        }

        /// <summary>
        /// Products of the packages used in the plan that carry a minimum quantity (the package's
        /// mandatory inputs) and that the plan does not include, as "code - description" joined by
        /// ", ". Empty when every mandatory input is in the plan.
        /// </summary>
        public string findInsumoObrigatoriosNaoInclusosPlano(long idPlanoInsumo)
        {
            // Mandatory means a package item with QUANTIDADEMINIMA above 0, taken from every
            // package that at least one item of the plan comes from. A null product code leaves
            // only the description: the null code makes CODIGO || ' - ' null and COALESCE turns it
            // into ''. The plan id fills both placeholders.
            var linhas = Select<TextoVerificacao>(@"SELECT DISTINCT COALESCE(P.CODIGO || ' - ', '') || P.DESCRICAO AS TEXTO
                                                      FROM PACOTEINSUMOS PI
                                                     INNER JOIN PRODUTO P ON P.IDPRODUTO = PI.IDPRODUTO
                                                     WHERE PI.IDPOTENCIALNIVELTECNOLOGICO IN (SELECT PIP.IDPOTENCIALNIVELTECNOLOGICO
                                                                                                FROM INSUMOPLANEJADO IP
                                                                                               INNER JOIN PACOTEINSUMOS PIP ON PIP.IDPACOTEINSUMOS = IP.IDPACOTEINSUMOS
                                                                                               WHERE IP.IDPLANODEINSUMO = ?)
                                                       AND COALESCE(PI.QUANTIDADEMINIMA, 0) > 0
                                                       AND PI.IDPRODUTO NOT IN (SELECT IP.IDPRODUTO FROM INSUMOPLANEJADO IP WHERE IP.IDPLANODEINSUMO = ?)
                                                     ORDER BY 1", new object[] { idPlanoInsumo, idPlanoInsumo });
            // A null result from Select counts as no rows and gives an empty string; two products
            // left out give e.g. '10 - A, 22 - B'.
            return string.Join(", ", (linhas ?? new List<TextoVerificacao>()).Select(l => l.texto));
        }

        /// <summary>
        /// Packages of the plan whose planned total (the items' VALORTOTAL) is below the package's
        /// minimum value, as "package (minimum)" joined by ", ". Empty when all reach it.
        /// </summary>
        public string findValorMinimoPacotesDoPlano(long idPlanoInsumo)
        {
            // Items are grouped per package and their VALORTOTAL summed with nulls as 0, and
            // HAVING keeps the packages below their minimum. E.g. items of 300 and 150 against a
            // minimum of 500 sum to 450, and the package is listed as 'Name (500)'. Packages with
            // a null or 0 minimum are never listed.
            var linhas = Select<TextoVerificacao>(@"SELECT PNT.NOME || ' (' || PNT.VALORMINIMO || ')' AS TEXTO
                                                      FROM INSUMOPLANEJADO IP
                                                     INNER JOIN PACOTEINSUMOS PI ON PI.IDPACOTEINSUMOS = IP.IDPACOTEINSUMOS
                                                     INNER JOIN POTENCIALNIVELTECNOLOGICO PNT ON PNT.IDPOTENCIALNIVELTECNOLOGICO = PI.IDPOTENCIALNIVELTECNOLOGICO
                                                     WHERE IP.IDPLANODEINSUMO = ?
                                                       AND COALESCE(PNT.VALORMINIMO, 0) > 0
                                                     GROUP BY PNT.IDPOTENCIALNIVELTECNOLOGICO, PNT.NOME, PNT.VALORMINIMO
                                                    HAVING SUM(COALESCE(IP.VALORTOTAL, 0)) < PNT.VALORMINIMO
                                                     ORDER BY PNT.NOME", new object[] { idPlanoInsumo });
            // A null result counts as no rows, so an empty string means no package fell short.
            return string.Join(", ", (linhas ?? new List<TextoVerificacao>()).Select(l => l.texto));
        }

        /// <summary>
        /// Planned inputs of a package whose number of units is below the package item's minimum
        /// quantity, as "description (minimum)" joined by ", ". Empty when all reach it.
        /// </summary>
        public string findQtdMinimaPacotesDoPlano(long idPlanoInsumo)
        {
            // Compares each item's units, null read as 0, with the minimum of its package item;
            // e.g. 2 units against a minimum of 5 lists 'Description (5)'. Items without a package
            // drop out through the inner join, and a minimum of null or 0 never triggers.
            var linhas = Select<TextoVerificacao>(@"SELECT P.DESCRICAO || ' (' || PI.QUANTIDADEMINIMA || ')' AS TEXTO
                                                      FROM INSUMOPLANEJADO IP
                                                     INNER JOIN PACOTEINSUMOS PI ON PI.IDPACOTEINSUMOS = IP.IDPACOTEINSUMOS
                                                     INNER JOIN PRODUTO P ON P.IDPRODUTO = IP.IDPRODUTO
                                                     WHERE IP.IDPLANODEINSUMO = ?
                                                       AND COALESCE(PI.QUANTIDADEMINIMA, 0) > 0
                                                       AND COALESCE(IP.NUMERODEUNIDADESDOPRODUTO, 0) < PI.QUANTIDADEMINIMA
                                                     ORDER BY P.DESCRICAO", new object[] { idPlanoInsumo });
            // A null result counts as no rows, giving an empty string.
            return string.Join(", ", (linhas ?? new List<TextoVerificacao>()).Select(l => l.texto));
        }
    }
}
