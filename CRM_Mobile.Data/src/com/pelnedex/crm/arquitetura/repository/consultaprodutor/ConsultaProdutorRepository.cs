/*
 * Runs read-only queries that gather a partner's data: whether any currently held property is
 * blocked, its observation text, its yearly production and input-purchase history, and its input
 * and planting plans per safra. Each method takes only the partner id and maps rows by column
 * alias onto Propriedade, Parceiro, DadosHistorico or DadosProdutor. One shared instance is
 * created on first access to Instance.
 */
using com.pelnedex.crm.contracts.consultaprodutor;
using com.pelnedex.crm.domain.dadoshistorico;
using com.pelnedex.crm.domain.dadosprodutor;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Linq;
namespace com.pelnedex.crm.arquitetura.repository.consultaprodutor
{
    public class ConsultaProdutorRepository : Repository<DadosProdutor>, IConsultaProdutorRepository
    {
        private static ConsultaProdutorRepository _Instance;

        public static ConsultaProdutorRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ConsultaProdutorRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Em caso positivo, devemos impedir a atualizacao com valores em branco para evitar a
        ///  possibilidade de "apagar" informacoes desses campos, contidas em servidor.
        /// </summary>
        public bool findPropriedadesBloqueadas(long idParceiro)
        {
            var parms = new object[] { idParceiro };
            // Counts rows rather than reading BLOQUEADO. A row exists only for an active,
            // non-eliminated local of the partner whose property is held through a posse with no
            // sale date or one not yet past, or an arrendamento whose end date is empty or not
            // past, and where the local or the property is blocked. A null ATIVO counts as active;
            // e.g. a posse sold yesterday no longer matches.
            return this.Select<Propriedade>(" SELECT PROPRIEDADE.BLOQUEADO " +
                        " FROM PROPRIEDADE " +
                        "    INNER JOIN VINCULOIMOBILIARIO VI ON (VI.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE)" +
                        "    INNER JOIN LOCAL ON (LOCAL.IDLOCAL = VI.IDLOCAL)" +
                        "    LEFT JOIN POSSE ON (POSSE.IDPOSSE = VI.IDVINCULOIMOBILIARIO AND DATE(COALESCE(POSSE.DATAVENDA, CURRENT_DATE)) >= CURRENT_DATE)" +
                        "    LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO AND DATE(COALESCE(ARRENDAMENTO.DATATERMINO, CURRENT_DATE)) >= CURRENT_DATE)" +
                        "  WHERE (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL ) " +
                        "    AND COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0 " +
                        "    AND LOCAL.IDPARCEIRO = ? " +
                        "    AND (LOCAL.BLOQUEADO = 1 OR PROPRIEDADE.BLOQUEADO = 1 )"
                        , parms, null).Count() > 0;
        }

        /// <summary>
        /// Em caso positivo, não deverá ser possível salvar a consulta e nenhuma outra alteração.
        /// </summary>
        public string findObservacaoParceiro(long idParceiro)
        {
            // Returns the partner's OBSERVACAO, or null when no partner row exists.
            return this.Select<Parceiro>(" SELECT PARCEIRO.OBSERVACAO " +
                        " FROM PARCEIRO " +
                        "  WHERE PARCEIRO.IDPARCEIRO = ? "
                        , new object[] { idParceiro }).Select<Parceiro, string>(s => s.observacao).FirstOrDefault();
        }

        public List<DadosHistorico> findHistoricoProducaoEntregue(long idParceiro)
        {
            var parms = new object[] { idParceiro };

            // Aliases map the three yearly production columns onto the VALOR fields of
            // DadosHistorico, so this list and the input history share one shape. Rows whose
            // culture is missing drop out of the inner join, and results are sorted by culture
            // description.
            return this.Select<DadosHistorico>(" SELECT CULTURA.DESCRICAO AS DESCRICAO, PRODUCAOTERCEIROANO AS VALORTERCEIROANO, PRODUCAOSEGUNDOANO AS VALORSEGUNDOANO, PRODUCAOPRIMEIROANO AS VALORPRIMEIROANO  " +
                        " FROM HISTORICOPRODUCAOENTREGUE HPE" +
                        "    INNER JOIN CULTURA ON (HPE.IDCULTURA = CULTURA.IDCULTURA)" +
                        "   WHERE HPE.IDPARCEIRO = ? "
                        , parms, " ORDER BY CULTURA.DESCRICAO ");
        }

        public List<DadosHistorico> findHistoricoInsumosAdquiridos(long idParceiro)
        {
            var parms = new object[] { idParceiro };

            // Same shape as the production history, built from purchases per product class and
            // sorted by class description.
            return this.Select<DadosHistorico>(" SELECT CP.DESCRICAO, AQUISICAOTERCEIROANO AS VALORTERCEIROANO, AQUISICAOSEGUNDOANO AS VALORSEGUNDOANO, AQUISICAOPRIMEIROANO AS VALORPRIMEIROANO  " +
                        " FROM HISTORICOAQUISICAOPRODUTOS HAP" +
                        "    INNER JOIN CLASSEDEPRODUTO CP ON (HAP.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO)" +
                        "   WHERE HAP.IDPARCEIRO = ? "
                        , parms, " ORDER BY CP.DESCRICAO ");
        }
        public List<DadosProdutor> findPlanosInsumo(long idParceiro)
        {
            var parms = new object[] { idParceiro };

            // One row per input plan across all of the partner's atendimentos, with a null area
            // reported as 0; only safras whose ATIVO is 1 or null are kept.
            return this.Select<DadosProdutor>(" SELECT COALESCE(PI.AREA,0)AS AREA,  SAFRA.DESCRICAO AS DESCRICAOSAFRA, PI.IDPLANODEINSUMO " +
                        " FROM ATENDIMENTO " +
                        "      INNER JOIN PLANODEINSUMO PI ON (ATENDIMENTO.IDATENDIMENTO = PI.IDATENDIMENTO)" +
                        "      INNER JOIN SAFRA ON (SAFRA.IDSAFRA = PI.IDSAFRA)" +
                        "  WHERE ATENDIMENTO.IDPARCEIRO = ? AND " +
                        "       (SAFRA.ATIVO = 1 OR SAFRA.ATIVO IS NULL) " +
                        " ", parms
                        , " ORDER BY SAFRA.DESCRICAO ");
        }
        /// <summary>
        /// Results come back ordered by safra description, with the same active-safra filter as
        /// findPlanosInsumo.
        /// </summary>
        public List<DadosProdutor> findPlanosPlantio(long idParceiro)
        {
            // One row per safra, with total plot area and plot count. Because every join is inner and
            // a property link is required, a plot without a physical plot, a property link, a property or a variety is left
            // out. Two plots of 10.5 and 4.5 in one safra give AREA 15 and NUMERO 2.
            return this.Select<DadosProdutor>(" SELECT COALESCE(SUM(TALHAO.AREA),0) AS AREA, COALESCE(COUNT(IDTALHAO),0) AS NUMERO, " +
                        " SAFRA.DESCRICAO AS DESCRICAOSAFRA " +
                        " FROM ATENDIMENTO " +
                        "      INNER JOIN TALHAO ON (ATENDIMENTO.IDATENDIMENTO = TALHAO.IDATENDIMENTO)" +
                        "      INNER JOIN TALHAOFISICO TF ON (TF.IDTALHAOFISICO = TALHAO.IDTALHAOFISICO AND EXISTS (SELECT 1 " +
                        "    FROM VINCULOIMOBILIARIOTALHAOFISICO VITF " +
                        "    INNER JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO)" +
                        "      INNER JOIN PROPRIEDADE ON (PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE)" +
                        "      WHERE VITF.IDTALHAOFISICO = TF.IDTALHAOFISICO))" +
                        "      INNER JOIN VARIEDADE ON (TALHAO.IDVARIEDADE = VARIEDADE.IDVARIEDADE)" +
                        "      INNER JOIN SAFRA ON (SAFRA.IDSAFRA = TALHAO.IDSAFRA)" +
                        "  WHERE ATENDIMENTO.IDPARCEIRO = ? AND " +
                        "       (SAFRA.ATIVO = 1 OR SAFRA.ATIVO IS NULL) " +
                        " GROUP BY SAFRA.IDSAFRA, SAFRA.DESCRICAO "
                        , new object[] { idParceiro }, " ORDER BY SAFRA.DESCRICAO ");
        }
    }
}
