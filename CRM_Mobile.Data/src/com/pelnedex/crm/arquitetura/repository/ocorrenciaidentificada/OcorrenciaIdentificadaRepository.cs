/*
 * Reads and writes occurrence records in a local SQLite store, along with their points, images and
 * lookup lists. It also estimates a grower's yield by folding occurrences (loss percentages) and
 * inspections (forecast yields) into an area-weighted average. recalculaProdutividadeDoProdutor
 * walks a partner's season events oldest first. It seeds the average from
 * findProdutividadeDoPlanoInsumo, asks the six-argument findProdutividadeDoProdutor for the rate
 * before each event, and writes results through updateOcorrenciaIdentificada and updateVistoria.
 * That finder falls back to findProdutividadeDoPlanoPlantio or findProdutividadeDoPlanoInsumo when
 * no records exist. Planting and plan lists come from the in-memory current attendance, and user,
 * branch, group and date format come from MobileContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.contracts.ocorrenciaidentificada;
using com.pelnedex.crm.domain.niveldecomprometimento;
using com.pelnedex.crm.domain.ocorrenciadegenerativa;
using com.pelnedex.crm.domain.ocorrenciaidentificada;
using com.pelnedex.crm.domain.ocorrenciaidentificadaponto;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.domain.plantio;
using com.pelnedex.crm.domain.plantiocolheita;
using com.pelnedex.crm.domain.talhao;
using com.pelnedex.crm.domain.tipoocorrencia;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using SQLite;
using CRM_Mobile.Domain;
using com.pelnedex.crm.domain.ocorrenciavistoria;
using com.pelnedex.crm.arquitetura.repository.ocorrenciavistoria;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.domain.produtividadedoprodutor;

namespace com.pelnedex.crm.arquitetura.repository.ocorrenciaidentificada
{
    /// <summary>
    /// Every query runs through the inherited Select, Execute and ExecuteScalar helpers. The ?
    /// placeholders in each statement are bound by position from the object array passed with it,
    /// so whenever a statement is edited, its array order must be changed to match placeholder for
    /// placeholder.
    /// </summary>
    public class OcorrenciaIdentificadaRepository : Repository<OcorrenciaIdentificada>, IOcorrenciaIdentificadaRepository
    {
        /// <summary>
        /// One shared instance, created on first access and reused by every caller of Instance.
        /// </summary>
        private static OcorrenciaIdentificadaRepository _Instance;
        public static OcorrenciaIdentificadaRepository Instance
        {
            get
            {
                // A null field means no instance exists yet. Nothing here clears it once it is
                // assigned, so every later read skips the construction and gets the same object.
                if (_Instance == null)
                {
                    _Instance = new OcorrenciaIdentificadaRepository();
                }
                return _Instance;
            }

        }

        /// <summary>
        /// A single occurrence with its labels. It is found only when its attendance, degenerative
        /// occurrence and season exist, and the season is active or unflagged. It returns null
        /// otherwise.
        /// </summary>
        public OcorrenciaIdentificada findOcorrenciaIdentificada(long idOcorrenciaIdentificada)
        {
            // The id is formatted into the SQL text rather than bound. Attendance, degenerative
            // occurrence, type and season are INNER JOINs, so a missing one drops the row. Plot,
            // physical plot, property link, location, property and level are LEFT JOINs, so their
            // columns come back null instead. PROPRIEDADE joins the property and location
            // descriptions with ' - ', and in SQLite that concatenation is null when either side
            // is null. FirstOrDefault turns an empty result into null.
            return this.Select<OcorrenciaIdentificada>(String.Format(@"SELECT 
                                        OCORRENCIAIDENTIFICADA.IDOCORRENCIAIDENTIFICADA AS IDOCORRENCIAIDENTIFICADA,

                                        SAFRA.IDSAFRA AS IDSAFRA,
                                        SAFRA.DESCRICAO AS SAFRA,

                                        PROPRIEDADE.IDPROPRIEDADE AS IDPROPRIEDADE, 
                                        VI.IDVINCULOIMOBILIARIO,
                                        PROPRIEDADE.DESCRICAO ||' - '|| LOCAL.DESCRICAO AS PROPRIEDADE, 


                                        TALHAO.IDTALHAO AS IDTALHAO, 
                                        TALHAO.NOME as TALHAO,

                                        TP.IDTIPODEOCORRENCIA AS IDTIPODEOCORRENCIA,
                                        TP.DESCRICAO AS TIPODEOCORRENCIA,

                                        OCORRENCIADEGENERATIVA.IDOCORRENCIADEGENERATIVA AS IDOCORRENCIADEGENERATIVA,
                                        OCORRENCIADEGENERATIVA.DESCRICAO as OCORRENCIADEGENERATIVA,

                                        OCORRENCIAIDENTIFICADA.IDNIVELDECOMPROMETIMENTO AS IDNIVELDECOMPROMETIMENTO,
                                        NC.DESCRICAO AS NIVELDECOMPROMETIMENTO, 

                                        ESPECIFICACAO AS ESPECIFICACAO,
                                        RECOMENDACOESTECNICAS AS RECOMENDACOESTECNICAS,
                                        PERCENTUALDEPERDA AS PERCENTUALDEPERDA,

                                        OCORRENCIAIDENTIFICADA.PRODUTIVIDADEDOPRODUTOR AS PRODUTIVIDADEDOPRODUTOR,
                                        OCORRENCIAIDENTIFICADA.DATACADASTRO AS DATACADASTRO, 
                                        OCORRENCIAIDENTIFICADA.PRODUTIVIDADEPREVISTA AS PRODUTIVIDADEPREVISTA,
                                        NECESSITACONTROLE AS NECESSITACONTROLE,
                                        OCORRENCIAIDENTIFICADA.IDATENDIMENTO AS IDATENDIMENTO,
                                        OCORRENCIAIDENTIFICADA.PRODUTIVIDADEANTERIOR AS PRODUTIVIDADEANTERIOR,
                                        OCORRENCIAIDENTIFICADA.AREA AS AREA,
                                        OCORRENCIAIDENTIFICADA.IDVARIEDADE AS IDVARIEDADE,
                                        OCORRENCIAIDENTIFICADA.IDTALHAOFISICO AS IDTALHAOFISICO
                                 FROM OCORRENCIAIDENTIFICADA 
                                  INNER JOIN ATENDIMENTO ON (ATENDIMENTO.IDATENDIMENTO = OCORRENCIAIDENTIFICADA.IDATENDIMENTO) 
                                  INNER JOIN OCORRENCIADEGENERATIVA ON (OCORRENCIAIDENTIFICADA.IDOCORRENCIADEGENERATIVA = OCORRENCIADEGENERATIVA.IDOCORRENCIADEGENERATIVA)
                                  INNER JOIN TIPODEOCORRENCIA TP ON (TP.IDTIPODEOCORRENCIA = OCORRENCIADEGENERATIVA.IDTIPODEOCORRENCIA)
                                  INNER JOIN SAFRA ON (SAFRA.IDSAFRA = OCORRENCIAIDENTIFICADA.IDSAFRA) 
                                  LEFT JOIN TALHAO ON (OCORRENCIAIDENTIFICADA.IDTALHAO = TALHAO.IDTALHAO) 
                                  LEFT JOIN TALHAOFISICO ON (TALHAOFISICO.IDTALHAOFISICO = TALHAO.IDTALHAOFISICO) 
                                  LEFT JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = OCORRENCIAIDENTIFICADA.IDVINCULOIMOBILIARIO)
                                  LEFT JOIN LOCAL ON (LOCAL.IDLOCAL = VI.IDLOCAL) 
                                  LEFT JOIN PROPRIEDADE ON (PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE) 
                                  LEFT JOIN NIVELDECOMPROMETIMENTO NC ON (OCORRENCIAIDENTIFICADA.IDNIVELDECOMPROMETIMENTO = NC.IDNIVELDECOMPROMETIMENTO) 
                                 WHERE  OCORRENCIAIDENTIFICADA.IDOCORRENCIAIDENTIFICADA = {0} AND (SAFRA.ATIVO = 1 OR SAFRA.ATIVO IS NULL) 
                                 ORDER BY OCORRENCIAIDENTIFICADA.DATACADASTRO DESC", idOcorrenciaIdentificada), (object)null, "").ToList().FirstOrDefault();
        }

        /// <summary>
        /// Delegates to the inspection repository with the event type fixed to divergence.
        /// </summary>
        public OcorrenciaVistoria ProdutividadeProdutor(long idParceiro, long idSafra, long idVinculoImobiliario, long? idTalhao, long idOcorrenciaVistoria, decimal produtividadeTela, decimal areaTela, decimal percPerda, long idtalhaoFisico,long idvariedade)
        {
            // All the caller's arguments pass through in the same order. Only the event type is
            // inserted, between idTalhao and idOcorrenciaVistoria in the callee's parameter list.
            // The returned inspection object comes straight from that repository.
            return OcorrenciaVistoriaRepository.Instance.ProdutividadeProdutorCalculo(idParceiro, idSafra, idVinculoImobiliario, idTalhao, DCEnums.TipoEventoOcorrenciaVistoria.divergencia, idOcorrenciaVistoria, produtividadeTela, areaTela, percPerda, idtalhaoFisico, idvariedade);
        }

        /// <summary>
        /// Rewrites the stored grower yield of every occurrence and inspection of a grower and
        /// season. It starts from the input-plan average and folds each event in by area, in date
        /// order. It does nothing when there are no events.
        /// </summary>
        public void recalculaProdutividadeDoProdutor(long idSafra, long idParceiro)
        {

            // Occurrences and inspections of one season in one list, oldest first, so the running
            // average below is built in date order. In the UNION, inspection rows carry
            // PREVISAOPRODUTIVIDADE under the PERCENTUALDEPERDA name and NULL area for
            // occurrences.
            var list = Select<ProdutividadeDoProdutor>(@"SELECT PERCENTUALDEPERDA,
                                                                                          OI.DATACADASTRO AS DATACADASTRO,
                                                                                          IDOCORRENCIAIDENTIFICADA AS ID,
                                                                                          'OCORRENCIA' AS TIPO,
                                                                                          NULL AS AREA,
                                                                                          OI.IDTALHAO,
                                                                                          OI.IDVINCULOIMOBILIARIO,
                                                                                          OI.IDSAFRA
                                                                                        FROM OCORRENCIAIDENTIFICADA OI
                                                                                        INNER JOIN ATENDIMENTO A ON (A.IDATENDIMENTO = OI.IDATENDIMENTO)
                                                                                        WHERE A.IDPARCEIRO = ?
                                                                                        AND OI.IDSAFRA = ?
                                                                                        AND OI.DATACADASTRO IS NOT NULL
                                                                                        
                                                                                        UNION
                                                                                        
                                                                                        SELECT
                                                                                          PREVISAOPRODUTIVIDADE,
                                                                                          V.DATACADASTRO AS DATACADASTRO,
                                                                                          IDVISTORIA AS ID,
                                                                                          'VISTORIA' AS TIPO,
                                                                                          V.AREA,
                                                                                          V.IDTALHAO,
                                                                                          V.IDVINCULOIMOBILIARIO,
                                                                                          V.IDSAFRA
                                                                                        FROM VISTORIA V
                                                                                        INNER JOIN ATENDIMENTO A ON (A.IDATENDIMENTO = V.IDATENDIMENTO)
                                                                                        WHERE A.IDPARCEIRO = ?
                                                                                        AND V.IDSAFRA = ?
                                                                                        AND V.DATACADASTRO IS NOT NULL ", new object[] { idParceiro, idSafra, idParceiro, idSafra }, " ORDER BY DATACADASTRO ");

            // The early exit also skips the plan and planted-area lookups below, which read the
            // in-memory attendance and the store for nothing when there is no event to fold.
            if (list == null || list.Count == 0)
            {
                return;
            }

            // A null idPropriedade makes the plan average span every property of the partner and
            // season. This value is the starting running average that each event below replaces in
            // turn.
            var produtividadePlanoDeInsumo = findProdutividadeDoPlanoInsumo(idSafra, idParceiro, null);
            // Total planted area of the partner in the season across all properties. It is the
            // denominator of every weighted average in the loop and the default area of any event
            // without a plot or property.
            decimal? plantiosColheitas = PlantioColheitaRepository.Instance.findAreaCultivavelUtilizada(
                TipoPlantioColheita.Plantio,
                idSafra,
                idParceiro,
                null);
            // Missing planted area and missing plan rate are both taken as 0, so the arithmetic
            // below never sees null.
            plantiosColheitas = plantiosColheitas == null ? new decimal(0) : plantiosColheitas;

            produtividadePlanoDeInsumo = produtividadePlanoDeInsumo == null ? 0 : produtividadePlanoDeInsumo;
            // Each iteration reads from the store the grower rate dated before the event, then
            // writes the event's new figures. The ORDER BY DATACADASTRO order therefore decides
            // which earlier writes later iterations see. produtividadePlanoDeInsumo carries over
            // from one iteration to the next and is never reset between events.
            foreach (var produtividade in list)
            {
                // DATACADASTRO comes back as text and is parsed with the app's date format before
                // being used as a cut-off.
                var dtcad = Convert.ToDateTime(produtividade.dataCadastro, MobileContext.Instance.getDateTimeFormat());
                // Both start null for every event. They stay null when the row has no plot or
                // property, which widens the filter in findProdutividadeDoProdutor to the whole
                // season for that partner.
                long? idPropriedade = null;
                long? idTalhao = null;
                // Without a plot or property on the event, the event is taken to cover the whole
                // planted area.
                var areaAtendimentoOcorrencia = plantiosColheitas.Value;
                // The two literals come from the TIPO column written in the UNION above, so every
                // row takes one of these two branches.
                if (produtividade.tipo.ToString().Equals("OCORRENCIA"))
                {

                    // A plot takes precedence over a property when picking the event's area. The
                    // property id is still read so the prior-rate lookup can filter on both plot
                    // and property.
                    if (produtividade.idTalhao != null)
                    {
                        // The plot id is kept in idTalhao for the prior-rate lookup as well as for
                        // the area lookup that follows.
                        idTalhao = Convert.ToInt64(produtividade.idTalhao);
                        // This overload takes only the plot id and returns the planted area
                        // recorded for that plot. That area replaces the total planted area as the
                        // event's share.
                        areaAtendimentoOcorrencia = PlantioColheitaRepository.Instance.findAreaCultivavelUtilizada(
                            TipoPlantioColheita.Plantio,
                            (long)idTalhao);
                        if (produtividade.idPropriedade != null)
                        {
                            idPropriedade = Convert.ToInt64(produtividade.idPropriedade);
                        }
                    }
                    else
                    {
                        // Without a plot, a property narrows the event's area to what is planted
                        // on that property for this partner in this season.
                        if (produtividade.idPropriedade != null)
                        {
                            idPropriedade = Convert.ToInt64(produtividade.idPropriedade);
                            // The property overload receives the season, the partner, a null
                            // fourth argument and the property, and its result becomes the event's
                            // area.
                            areaAtendimentoOcorrencia = PlantioColheitaRepository.Instance.findAreaCultivavelUtilizada(
                                                                    TipoPlantioColheita.Plantio,
                                                                    idSafra,
                                                                    idParceiro,
                                                                    null,
                                                                    (long)idPropriedade);
                        }
                    }

                    // Only records dated before this event count, so each event is measured
                    // against the state that existed before it.
                    decimal? produtividadeDoProdutor = findProdutividadeDoProdutor(idSafra, idPropriedade, idTalhao, idParceiro, dtcad, plantiosColheitas.Value);
                    // From here produtividadeDoProdutor is never null. The branch below is
                    // therefore chosen only by whether the event's area differs from the total
                    // planted area.
                    produtividadeDoProdutor = produtividadeDoProdutor == null ? new decimal(0) : produtividadeDoProdutor;

                    // Yield left after this event's loss: the base rate minus its percentage. For
                    // example, 60 with a 10% loss gives 60 - 6 = 54. It is stored as
                    // PRODUTIVIDADEPREVISTA.
                    var perdaDoEvento = produtividadeDoProdutor.Value - (produtividadeDoProdutor.Value * MobileContext.Instance.ConvertStringToDecimal(produtividade.percentualDePerda.ToString()) / 100);
                    // Taken when the event covers only part of the planted area. The rest of the
                    // area then gets a rate worked back from the running average, and the two
                    // parts are recombined weighted by area.
                    if ((produtividadeDoProdutor != null) && (plantiosColheitas.Value - areaAtendimentoOcorrencia != 0))
                    {
                        // Total output at the running average, minus what the event's area
                        // produced at the prior grower rate, spread over the remaining area. For
                        // example, average 50, total 100, base 60, event area 20: (5000 - 1200) /
                        // 80 = 47.5.
                        var restoDaArea = (produtividadePlanoDeInsumo.Value * plantiosColheitas.Value) - (((decimal)produtividadeDoProdutor) * areaAtendimentoOcorrencia);
                        // The running average is overwritten here with the rate of the area
                        // outside the event. A few lines below it is turned back into an average
                        // over the whole planted area.
                        produtividadePlanoDeInsumo = restoDaArea / (plantiosColheitas.Value - areaAtendimentoOcorrencia);
                        // Output of the area outside the event at that worked-back rate. In the
                        // running example this is 47.5 * 80 = 3800.
                        var produtividadePlanoDeInsumoRestrante = (produtividadePlanoDeInsumo.Value * (plantiosColheitas.Value - areaAtendimentoOcorrencia));


                        // The event's area at the reduced rate. Continuing the example: 54 * 20 =
                        // 1080, so the new average is (47.5 * 80 + 1080) / 100 = 48.8.
                        var produtividadeDoProdutorRestrante = ((produtividadeDoProdutor.Value - (produtividadeDoProdutor.Value * MobileContext.Instance.ConvertStringToDecimal(produtividade.percentualDePerda.ToString()) / 100)) * areaAtendimentoOcorrencia);
                        // With no planted area there is nothing to weight by, so the average is
                        // reset to 0 rather than dividing by zero.
                        if (plantiosColheitas != null && !((decimal)plantiosColheitas).Equals(new decimal(0)))
                        {
                            // Dividing by the total rather than by the sum of the two parts gives
                            // the same result, because the event area and the remaining area add
                            // up to plantiosColheitas.
                            produtividadePlanoDeInsumo = (produtividadePlanoDeInsumoRestrante + produtividadeDoProdutorRestrante) / ((decimal)plantiosColheitas);
                        }
                        else
                        {
                            // A zero total still reaches this branch when the event's own area is
                            // nonzero. The running average then becomes 0 and stays the starting
                            // point for every later event in the loop.
                            produtividadePlanoDeInsumo = 0;
                        }

                        // Writes the new running average as the grower yield and the post-loss
                        // base as the forecast. The running average carries into the next event in
                        // the loop.
                        updateOcorrenciaIdentificada(produtividadePlanoDeInsumo.Value, perdaDoEvento, Convert.ToInt64(produtividade.id));
                    }
                    else
                    {
                        // Here the event covers the whole planted area, so the untouched part
                        // contributes nothing and the loss is applied to the running average
                        // itself. For example, 50 with a 10% loss over 100 of 100 gives 45.
                        var produtividadePlanoDeInsumoParaOcorrenciaTotal = produtividadePlanoDeInsumo.Value * (plantiosColheitas.Value - areaAtendimentoOcorrencia);
                        // The event's area at the running average minus its loss. Unlike the
                        // partial-area branch, the prior grower rate from
                        // findProdutividadeDoProdutor plays no part in this product.
                        var produtividadeDoProdutorParaOcorrenciaTotal = ((produtividadePlanoDeInsumo.Value - ((produtividadePlanoDeInsumo.Value * MobileContext.Instance.ConvertStringToDecimal(produtividade.percentualDePerda.ToString())) / 100)) * areaAtendimentoOcorrencia);
                        // In this branch the event area equals the total, so a total of 0 makes
                        // both products 0, and the guard only avoids dividing 0 by 0.
                        if (plantiosColheitas != null && !((decimal)plantiosColheitas).Equals(new decimal(0)))
                        {
                            // Because the event covers the whole planted area, the first product
                            // is 0, and this reduces to the running average minus its loss
                            // percentage.
                            produtividadePlanoDeInsumo = (produtividadePlanoDeInsumoParaOcorrenciaTotal + produtividadeDoProdutorParaOcorrenciaTotal) / ((decimal)plantiosColheitas);
                        }
                        else
                        {
                            produtividadePlanoDeInsumo = 0;
                        }
                        // The first argument is the reduced running average. The second,
                        // perdaDoEvento, was taken from the prior grower rate, so the two stored
                        // values can differ, for example 45 and 54.
                        updateOcorrenciaIdentificada(produtividadePlanoDeInsumo.Value, perdaDoEvento, Convert.ToInt64(produtividade.id));
                    }

                }
                else if (produtividade.tipo.ToString().Equals("VISTORIA"))
                {

                    // Starts as the total planted area and is narrowed to the plot's or property's
                    // planted area below, as in the occurrence branch.
                    var areaAtendimentoVistoria = plantiosColheitas.Value;
                    if (produtividade.idTalhao != null)
                    {
                        idTalhao = Convert.ToInt64((long)produtividade.idTalhao);
                        // Same plot-first narrowing as for occurrences: the plot's own planted
                        // area replaces the total when the inspection names a plot.
                        areaAtendimentoVistoria = PlantioColheitaRepository.Instance.findAreaCultivavelUtilizada(
                                                                    TipoPlantioColheita.Plantio,
                                                                    (long)idTalhao);
                        if (produtividade.idPropriedade != null)
                        {
                            idPropriedade = Convert.ToInt64(produtividade.idPropriedade);
                        }

                    }
                    else
                    {
                        if (produtividade.idPropriedade != null)
                        {
                            idPropriedade = Convert.ToInt64(produtividade.idPropriedade);
                            // Without a plot, the inspection's property limits its area to what
                            // the partner planted there in this season.
                            areaAtendimentoVistoria = PlantioColheitaRepository.Instance.findAreaCultivavelUtilizada(
                                                                    TipoPlantioColheita.Plantio,
                                                                    idSafra,
                                                                    idParceiro,
                                                                    null,
                                                                    (long)idPropriedade);
                        }
                    }
                    // Same strict cut-off as for occurrences. Only records dated before this
                    // inspection feed the prior rate used to work back the rate of the rest of the
                    // area.
                    decimal? produtividadeDoProdutor = findProdutividadeDoProdutor(idSafra, idPropriedade, idTalhao, idParceiro, dtcad, plantiosColheitas.Value);
                    produtividadeDoProdutor = produtividadeDoProdutor == null ? new decimal(0) : produtividadeDoProdutor;
                    // As in the occurrence branch, the rate of the area outside the inspection is
                    // worked back from the running average before it is recombined.
                    if ((produtividadeDoProdutor != null) && (plantiosColheitas.Value - areaAtendimentoVistoria != 0))
                    {
                        // Total output at the running average minus the inspection area at the
                        // prior grower rate. For example, average 50, total 100, prior 60 and area
                        // 20 give 5000 - 1200 = 3800.
                        var restoDaArea = produtividadePlanoDeInsumo.Value * plantiosColheitas.Value - (decimal)produtividadeDoProdutor * areaAtendimentoVistoria;
                        // The running average now holds the rate of the area outside the
                        // inspection, 3800 / 80 = 47.5 in that example. When the inspection covers
                        // the whole area, this step is skipped and the average stays as it was.
                        produtividadePlanoDeInsumo = restoDaArea / (plantiosColheitas.Value - areaAtendimentoVistoria);

                    }

                    // When the inspection covers the whole planted area this product is 0, so the
                    // new average is simply the inspection's own forecast.
                    var produtividadePlanoDeInsumoRestrante = produtividadePlanoDeInsumo.Value * (plantiosColheitas.Value - areaAtendimentoVistoria);
                    // For VISTORIA rows, the percentualDePerda field holds PREVISAOPRODUTIVIDADE.
                    // The UNION takes its column names from the first SELECT, so this is the
                    // inspection's forecast yield times its area, not a loss. For example, rest
                    // 47.5 * 80 = 3800, plus 55 * 20 = 1100, gives 4900 / 100 = 49.
                    var produtividadeDoProdutorRestrante = MobileContext.Instance.ConvertStringToDecimal(produtividade.percentualDePerda.ToString()) * areaAtendimentoVistoria;


                    if (plantiosColheitas != null && !((decimal)plantiosColheitas).Equals(new decimal(0)))
                    {
                        // Area-weighted mix of the rest of the area at the worked-back rate and
                        // the inspection's area at its own forecast, spread over the total planted
                        // area.
                        produtividadePlanoDeInsumo = (produtividadePlanoDeInsumoRestrante + produtividadeDoProdutorRestrante) / ((decimal)plantiosColheitas);
                    }
                    else
                    {
                        // With no planted area the average becomes 0, and that 0 carries into
                        // every later event of the loop.
                        produtividadePlanoDeInsumo = 0;
                    }

                    // Unlike occurrences, the inspection's row also stores the area that was used,
                    // so later reads see the same weighting.
                    updateVistoria(produtividadePlanoDeInsumo.Value, areaAtendimentoVistoria, Convert.ToInt64(produtividade.id));
                }

            }
        }

        /// <summary>
        /// Writes the recomputed grower yield and the weighting area onto one inspection row. No
        /// other column of VISTORIA is changed.
        /// </summary>
        public void updateVistoria(decimal produtividadeProdutor, decimal area, long idVistoria)
        {
            Execute(@" UPDATE VISTORIA SET PRODUTIVIDADEDOPRODUTOR = ?, AREA = ?  WHERE IDVISTORIA = ? ",
                        new object[] { produtividadeProdutor, area, idVistoria }, true);
        }

        /// <summary>
        /// Area-weighted average of the input-plan rate over the non-deleted plantings held in the
        /// current attendance. A null idPropriedade matches plantings of any property.
        /// </summary>
        public decimal? findProdutividadeDoPlanoInsumo(long idSafra, long idParceiro, long? idPropriedade)
        {
            // Any failure while reading the attendance lists or converting areas is caught below
            // and reported as null, the same as having no plantings.
            try
            {
                // Reads the plantings of the attendance held in RegraAtendimento instead of
                // querying the store, so only what is loaded in memory counts. When idPropriedade
                // is null, the property test compares each planting with itself and so accepts
                // every property, including none.
                List<Plantio> plantios = RegraAtendimento.atendimento.listPlantio.Where(p => p.excluido == false && p.idParceiro == idParceiro && p.idSafra == idSafra && p.idPropriedade == (idPropriedade == null ? p.idPropriedade : idPropriedade)).ToList();
                // No matching planting means there is no area to weight by, and the caller gets
                // null rather than 0.
                if (plantios == null || plantios.Count == 0)
                {
                    return null;
                }

                // Two running sums: rate times area in the first and total planted area in the
                // second. Their ratio at the end is the average.
                decimal produtividadeDoPlanoDeInsumo = 0;
                decimal areaCultivavel = 0;

                // Plantings without an area add neither area nor weight.
                foreach (var plantio in plantios)
                {
                    // Plantings with a property try a plan of that same property first. Plantings
                    // with a property but no area fall to the else branch and are then skipped by
                    // its area check.
                    if (plantio.idPropriedade != null && plantio.area != null)
                    {
                        // The area is added even when no plan is found below, so plantings without
                        // any plan pull the average toward 0.
                        areaCultivavel = areaCultivavel + MobileContext.Instance.ConvertStringToDecimal(plantio.area.ToString());

                        // Matches the planting's partner, season and property and leaves out
                        // deleted plans. Only the first match is used.
                        var listPlanoDeInsumo = RegraAtendimento.atendimento.listPlanoDeInsumo.Where(pi => pi.excluido == false && pi.idParceiro == idParceiro && pi.idSafra == idSafra && pi.idPropriedade == plantio.idPropriedade).ToList();

                        if (listPlanoDeInsumo != null && listPlanoDeInsumo.Count > 0)
                        {
                            // The first matching plan's area value is taken as the rate and
                            // weighted by the planting area. For example, plantings of 10 and 30
                            // at a rate of 50 give (500 + 1500) / 40 = 50.
                            produtividadeDoPlanoDeInsumo = produtividadeDoPlanoDeInsumo + (MobileContext.Instance.ConvertStringToDecimal(listPlanoDeInsumo[0].area.ToString()) * MobileContext.Instance.ConvertStringToDecimal(plantio.area.ToString()));
                        }
                        else
                        {
                            // When no plan exists for the property, a plan with no property is
                            // used instead.
                            var listPlanoDeInsumoWhent = RegraAtendimento.atendimento.listPlanoDeInsumo.Where(pi => pi.excluido == false && pi.idParceiro == idParceiro && pi.idSafra == idSafra && pi.idPropriedade == null).ToList();

                            if (listPlanoDeInsumoWhent != null && listPlanoDeInsumoWhent.Count > 0)
                            {
                                // Same product as above, but the rate comes from the first plan
                                // that has no property.
                                produtividadeDoPlanoDeInsumo = produtividadeDoPlanoDeInsumo + (MobileContext.Instance.ConvertStringToDecimal(listPlanoDeInsumoWhent[0].area.ToString()) * MobileContext.Instance.ConvertStringToDecimal(plantio.area.ToString()));
                            }
                        }
                    }
                    else
                    {
                        // A planting with no area adds nothing to either sum, whether or not it
                        // has a property.
                        if (plantio.area != null)
                        {
                            areaCultivavel = areaCultivavel + MobileContext.Instance.ConvertStringToDecimal(plantio.area.ToString());

                            // A planting without a property can only use a plan that also has no
                            // property. There is no per-property lookup for it.
                            var listPlanoDeInsumo = RegraAtendimento.atendimento.listPlanoDeInsumo.Where(pi => pi.excluido == false && pi.idParceiro == idParceiro && pi.idSafra == idSafra && pi.idPropriedade == null).ToList();
                            if (listPlanoDeInsumo != null && listPlanoDeInsumo.Count > 0)
                            {
                                produtividadeDoPlanoDeInsumo = produtividadeDoPlanoDeInsumo + (MobileContext.Instance.ConvertStringToDecimal(listPlanoDeInsumo[0].area.ToString()) * MobileContext.Instance.ConvertStringToDecimal(plantio.area.ToString()));
                            }
                        }
                    }
                }
                decimal media = 0;

                // Guards the division. areaCultivavel stays 0 when every matched planting has a
                // zero area.
                if (areaCultivavel > 0)
                {
                    // For example, a planting of 10 under a plan rate of 50 and one of 30 with no
                    // plan give 500 / 40 = 12.5, since the second planting still adds its area.
                    media = produtividadeDoPlanoDeInsumo / areaCultivavel;
                }
                // Returns null rather than 0 when no planting matched a plan, so callers can fall
                // back to another source.
                if (produtividadeDoPlanoDeInsumo.Equals(0))
                {
                    return null;
                }

                return media;
            }
            catch
            {
                // Catches every exception, so a failed conversion looks the same to callers as
                // finding no plan at all.
                return null;
            }
        }

        /// <summary>
        /// Latest positive grower yield of the partner and season from occurrences or inspections.
        /// It returns null when there is none or on any error.
        /// </summary>
        public decimal? findProdutividadeDoProdutor(long idSafra, long idParceiro, DateTime? dataCadastro, long? idOcorrenciaIdentificada)
        {
            try
            {
                var andOcorrenciaIdentificada = "";
                var andOcorrenciaIdentificada2 = "";

                // Default binding with no extra filters: partner and season for the occurrence
                // half, then partner and season for the inspection half.
                object[] parameters = { idParceiro, idSafra, idParceiro, idSafra };
                if (dataCadastro != null)
                {
                    // Both halves get a strict cut-off, so a record saved at exactly dataCadastro
                    // is left out.
                    andOcorrenciaIdentificada = " AND OI.DATACADASTRO < ? ";
                    andOcorrenciaIdentificada2 = " AND V.DATACADASTRO < ? ";
                    if (idOcorrenciaIdentificada != null)
                    {
                        // The excluded id goes only into the occurrence half, because that is the
                        // table keyed by IDOCORRENCIAIDENTIFICADA. Its placeholder therefore sits
                        // right after the first date.
                        andOcorrenciaIdentificada = andOcorrenciaIdentificada + " AND OI.IDOCORRENCIAIDENTIFICADA <> ? ";
                        // Order must match the placeholders. The date applies to both halves, but
                        // the excluded id applies only to the occurrence half.
                        parameters = new object[] { idParceiro, idSafra, dataCadastro, idOcorrenciaIdentificada, idParceiro, idSafra, dataCadastro };
                    }
                    else
                    {
                        parameters = new object[] { idParceiro, idSafra, dataCadastro, idParceiro, idSafra, dataCadastro };
                    }
                }
                else if (idOcorrenciaIdentificada != null)
                {
                    // Without a date, only the id exclusion is added, and its placeholder falls
                    // between the two partner and season pairs.
                    andOcorrenciaIdentificada = andOcorrenciaIdentificada + " AND OI.IDOCORRENCIAIDENTIFICADA <> ? ";
                    parameters = new object[] { idParceiro, idSafra, idOcorrenciaIdentificada, idParceiro, idSafra };
                }

                // Only positive stored yields count, so rows still at 0 are passed over in favour
                // of older ones. The extra filters are appended as SQL text just before UNION and
                // at the end of the second half. UNION also merges rows that have the same yield
                // and date.
                List<ProdutividadeDoProdutor> list = Select<ProdutividadeDoProdutor>(@"SELECT PRODUTIVIDADEDOPRODUTOR, OI.DATACADASTRO AS DATACADASTRO FROM OCORRENCIAIDENTIFICADA OI
                                                                                  INNER JOIN ATENDIMENTO A
                                                                                  ON (A.IDATENDIMENTO = OI.IDATENDIMENTO)
                                                                                  WHERE A.IDPARCEIRO = ? AND OI.IDSAFRA = ? AND PRODUTIVIDADEDOPRODUTOR > 0 
                                                                                  AND OI.DATACADASTRO IS NOT NULL " + andOcorrenciaIdentificada +
                   @"UNION
                   SELECT PRODUTIVIDADEDOPRODUTOR, V.DATACADASTRO AS DATACADASTRO
                   FROM VISTORIA V 
                   INNER JOIN ATENDIMENTO A
                   ON (A.IDATENDIMENTO = V.IDATENDIMENTO)
                   WHERE A.IDPARCEIRO = ? AND V.IDSAFRA = ? AND PRODUTIVIDADEDOPRODUTOR > 0 
                   AND V.DATACADASTRO IS NOT NULL " + andOcorrenciaIdentificada2, parameters, " ORDER BY DATACADASTRO DESC");

                if (list == null || list.Count == 0)
                {
                    return null;
                }

                // list[0] is the newest record because of the descending order. When two rows
                // share a date, this query does not fix which of them comes first.
                return Convert.ToDecimal(list[0].produtividadeDoProdutor);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Estimated grower yield for a season, narrowed to a plot or a property and to records
        /// before dataCadastro. Any exception yields null.
        /// </summary>
        public decimal? findProdutividadeDoProdutor(long idSafra, long? idPropriedade, long? idPlanoPlantio, long idParceiro, DateTime? dataCadastro, decimal areaPlantio)
        {
            try
            {
                // The plot and property filters are inlined as numbers rather than bound, so they
                // add no entries to parametros. The same text is appended to both halves of the
                // UNION.
                var andOcorrenciaIdentificada = "";
                // A plot filter takes precedence. The property filter is added to it only when
                // both a plot and a property are given.
                if (idPlanoPlantio != null)
                {
                    // Records with no plot or no property also match, so season-wide events count
                    // toward every plot and property.
                    andOcorrenciaIdentificada = andOcorrenciaIdentificada + " AND (IDTALHAO = " + idPlanoPlantio.Value.ToString() + " OR IDTALHAO IS NULL) " + (idPropriedade != null ? "AND (VI.IDPROPRIEDADE = " + idPropriedade.Value.ToString() + " OR VI.IDPROPRIEDADE IS NULL) " : "");
                }
                else if (idPropriedade != null)
                {
                    andOcorrenciaIdentificada = andOcorrenciaIdentificada + " AND (VI.IDPROPRIEDADE = " + idPropriedade.Value.ToString() + " OR VI.IDPROPRIEDADE IS NULL) ";
                }

                // The area used to weight events: the plot's planted area, else the property's,
                // else the caller's total.
                var area = areaPlantio;
                if (idPlanoPlantio != null)
                {
                    // The plot overload receives only the plot id, and its planted area becomes
                    // the weighting area for the whole calculation.
                    area = PlantioColheitaRepository.Instance.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, Convert.ToInt64(idPlanoPlantio.Value));
                }
                else if (idPropriedade != null)
                {
                    // The property overload is scoped to this season and partner, with the same
                    // null fourth argument used elsewhere in this file.
                    area = PlantioColheitaRepository.Instance.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, idSafra, idParceiro, null, (long)idPropriedade);
                }

                // Date cut-offs, the first for the occurrence half and the second for the
                // inspection half. Both stay empty when no date is given.
                var andCadastro1 = "";
                var andCadastro2 = "";
                // Argument order follows the placeholders: partner and season of the inspection
                // query first, then of the occurrence query, with the date after each pair when
                // present.
                object[] parametros = { idParceiro, idSafra, idParceiro, idSafra };
                if (dataCadastro != null)
                {
                    // A strict less-than, so when the recalculation passes an event's own record
                    // date, that event never counts toward its own prior rate.
                    andCadastro1 = " AND OI.DATACADASTRO < ? ";
                    andCadastro2 = " AND VISTORIA.DATACADASTRO < ? ";
                    parametros = new object[] { idParceiro, idSafra, dataCadastro, idParceiro, idSafra, dataCadastro };
                }

                // Both halves reach the property link through a LEFT JOIN. Events without one
                // still appear with a null IDPROPRIEDADE and pass the property filter through its
                // IS NULL arm.
                List<ProdutividadeDoProdutor> list = Select<ProdutividadeDoProdutor>(@"SELECT VISTORIA.PREVISAOPRODUTIVIDADE, VISTORIA.DATACADASTRO AS DATACADASTRO, 'VISTORIA' AS TIPO, VISTORIA.IDVINCULOIMOBILIARIO, VI.IDPROPRIEDADE, IDTALHAO 
																				  FROM VISTORIA  
																				  INNER JOIN ATENDIMENTO ON (VISTORIA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO) 
                                                                                  LEFT JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = VISTORIA.IDVINCULOIMOBILIARIO) 
                                                                                  WHERE ATENDIMENTO.IDPARCEIRO = ? AND IDSAFRA = ? "+ andCadastro2 + andOcorrenciaIdentificada +
                                                                                  @"UNION
                                                                                  SELECT OI.PERCENTUALDEPERDA, OI.DATACADASTRO AS DATACADASTRO, 'OCORRENCIA', OI.IDVINCULOIMOBILIARIO, VI.IDPROPRIEDADE, IDTALHAO
                                                                                  FROM OCORRENCIAIDENTIFICADA OI 
																					INNER JOIN ATENDIMENTO ON (OI.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO) 
																					LEFT JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = OI.IDVINCULOIMOBILIARIO)
                                                                                  WHERE ATENDIMENTO.IDPARCEIRO = ? AND IDSAFRA = ?  "+ andCadastro1 + andOcorrenciaIdentificada,
                                                                                   parametros, " ORDER BY DATACADASTRO DESC ") ;

                if (list == null || list.Count == 0)
                {
                    // With no records at all, the rate falls back to the plot's planned yield when
                    // a plot is given, and otherwise to the input-plan average.
                    return idPlanoPlantio == null ? findProdutividadeDoPlanoInsumo(idSafra, idParceiro, idPropriedade) : findProdutividadeDoPlanoPlantio(idPlanoPlantio.Value);
                }

                // When the newest record is an inspection that is not tied to a plot, or a plot
                // was requested, its forecast is the answer as it stands.
                if (list[0].tipo.ToString().Equals("VISTORIA") && (list[0].idTalhao == null || idPlanoPlantio != null))
                {
                    // This shortcut stops at the same kinds of inspection as the scan below, so it
                    // only saves the loop when that inspection is the newest record.
                    return Convert.ToDecimal(list[0].previsaoProdutividade);
                }

                // Stays null unless the scan reaches a base inspection. A null afterwards means
                // falling back to the plan average.
                decimal? media = null;
                // Collects the events newer than the base inspection, newest first. Each entry is
                // either a plot inspection or an occurrence.
                List<VistOcorrencia> eventosDoAtendimento = new List<VistOcorrencia>();
                foreach (var item in list)
                {
                    if (item.tipo.ToString().Equals("OCORRENCIA"))
                    {
                        // The list is newest first. An occurrence on a plot is skipped once a
                        // newer inspection of that same plot has been kept, since that inspection
                        // already reflects it. Occurrences without a plot are always kept.
                        if (item.idTalhao == null || !eventosDoAtendimento.Any(x => x.idTalhao != null && x.isVistoria == true && x.idTalhao == Convert.ToDecimal(item.idTalhao)))
                        {
                            // An occurrence without a plot or usable property keeps the area
                            // chosen for the whole query, which is the plot's, the property's or
                            // the caller's.
                            var areaOcorrencia = area;
                            if (item.idTalhao != null)
                            {
                                // An occurrence on a plot is weighted by that plot's planted area.
                                // With a plot requested, the filter lets through only this plot or
                                // events with no plot.
                                areaOcorrencia = PlantioColheitaRepository.Instance.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, Convert.ToInt64(item.idTalhao));
                            }
                            else if (item.idPropriedade != null && idPlanoPlantio == null)
                            {
                                // A property-level occurrence uses its property's area only when
                                // no plot was requested. With a plot requested it keeps the plot's
                                // area.
                                areaOcorrencia = PlantioColheitaRepository.Instance.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, idSafra, idParceiro, null, Convert.ToInt64(item.idPropriedade));
                            }
                            // For OCORRENCIA rows, previsaoProdutividade holds PERCENTUALDEPERDA,
                            // because the UNION takes its column names from the first SELECT. So
                            // this is a loss percentage.
                            eventosDoAtendimento.Add(new VistOcorrencia()
                            {
                                perdaOcorrencia = MobileContext.Instance.ConvertStringToDecimal(item.previsaoProdutividade.ToString()),
                                areaOcorrencia = areaOcorrencia,
                                isVistoria = false
                            });
                        }
                    }
                    else
                    {
                        // An inspection without a plot, or any inspection when a plot was asked
                        // for, sets the base rate. Scanning stops there, so older records are
                        // ignored.
                        if (item.idTalhao == null || idPlanoPlantio != null)
                        {
                            // The inspection's forecast becomes the base. The events already
                            // collected are all newer and are applied on top of it.
                            media = MobileContext.Instance.ConvertStringToDecimal(item.previsaoProdutividade.ToString());
                            break;
                        }
                        else
                        {
                            // Only plot inspections reach this branch, and only when no plot was
                            // requested.
                            if (item.idTalhao != null)
                            {
                                var areaVistoria = area;
                                if (item.idTalhao != null)
                                {
                                    // The inspection's own plot area later weights its forecast in
                                    // the fold.
                                    areaVistoria = PlantioColheitaRepository.Instance.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, Convert.ToInt64(item.idTalhao));
                                }
                                else if (item.idPropriedade != null)
                                {
                                    areaVistoria = PlantioColheitaRepository.Instance.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, idSafra, idParceiro, null, Convert.ToInt64(item.idPropriedade));
                                }
                                // Only the newest inspection per plot is kept.
                                if (!eventosDoAtendimento.Any(x => x.idTalhao != null && x.idTalhao == Convert.ToDecimal(item.idTalhao)))
                                {
                                    // The stored idTalhao is what both duplicate checks compare
                                    // against. Occurrence entries are stored without one, so they
                                    // never block another entry.
                                    eventosDoAtendimento.Add(new VistOcorrencia()
                                    {
                                        idTalhao = Convert.ToInt64(item.idTalhao),
                                        isVistoria = true,
                                        areaVistoria = areaVistoria,
                                        produtVistoria = Convert.ToDecimal(item.previsaoProdutividade)
                                    });
                                }
                            }
                        }
                    }
                }

                // With no base inspection found, the input-plan average is used, and 0 when there
                // is none. The events are then applied on top of it.
                if (media == null)
                {
                    // The plan average is narrowed to the requested property when one is given. A
                    // requested plot alone does not narrow it.
                    media = findProdutividadeDoPlanoInsumo(idSafra, idParceiro, idPropriedade);
                }

                if (media == null)
                {
                    // A zero base makes every later occurrence step yield 0, while an inspection
                    // then contributes only its own forecast times its area over the total.
                    media = new decimal(0);
                }

                // Events were collected newest first, so taking from the end applies them oldest
                // to newest. Each step replaces media, and the next step builds on it.
                while (eventosDoAtendimento != null && eventosDoAtendimento.Count > 0)
                {
                    // The last index holds the oldest collected event, so each pass takes from the
                    // end, and the loop ends when the list is empty.
                    var index = eventosDoAtendimento.Count - 1;
                    if (eventosDoAtendimento[index].isVistoria == true)
                    {
                        // An inspection replaces the rate on its own plot area and keeps media on
                        // the rest. For example, media 50, area 100, plot 20 at 40: (50 * 80 + 40
                        // * 20) / 100 = 48.
                        var areaRestante = area - (decimal)eventosDoAtendimento[index].areaVistoria;
                        // Area of the query that is not covered by this inspection's plot. It
                        // keeps the current media in the weighted sum.
                        var produtSemVistoria = ((decimal)media * areaRestante);
                        var produtComVistoria = ((decimal)eventosDoAtendimento[index].produtVistoria) * ((decimal)eventosDoAtendimento[index].areaVistoria);
                        var totalProdutividade = produtSemVistoria + produtComVistoria;
                        // Dividing by area throws when area is 0. The catch then returns null for
                        // the whole call.
                        media = totalProdutividade / area;
                    }
                    else
                    {
                        // An occurrence takes its loss percentage of media off its own area,
                        // averaged over the full area. For example, media 50, area 100, 10% over
                        // 30: (5000 - 0.10 * 50 * 30) / 100 = 48.5.
                        var produtSemOcorrencia = (decimal)media * area;
                        // perdaOcorrencia is a percentage, so 10 becomes 0.10 here.
                        var percentualPerda = ((decimal)eventosDoAtendimento[index].perdaOcorrencia) / 100;
                        var restanteOcorrencia = percentualPerda * (decimal)media;
                        // Output lost on the occurrence's area: the loss fraction of the current
                        // media times that area, 0.10 * 50 * 30 = 150 in the example.
                        var produtAreaOcorrencia = restanteOcorrencia * (decimal)eventosDoAtendimento[index].areaOcorrencia;
                        var subTotalProdutividade = produtSemOcorrencia - produtAreaOcorrencia;
                        // The divisor is the full query area, not the area outside the occurrence,
                        // so the loss is spread across all of it.
                        var restoArea = area;
                        var totalProdutividade = subTotalProdutividade / restoArea;
                        media = totalProdutividade;
                    }

                    eventosDoAtendimento.RemoveAt(index);
                }
                // media is never null once the method gets this far, because a missing base was
                // replaced with 0.
                return media;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Planned yield of one plot. Unlike the other finders, it returns 0, not null, when the
        /// plot is missing or the query fails.
        /// </summary>
        public decimal? findProdutividadeDoPlanoPlantio(long idPlanoPlantio)
        {
            try
            {
                // Only the forecast column is selected, and the other Talhao fields stay at their
                // defaults.
                List<Talhao> talhao = Select<Talhao>(@"SELECT PRODUTIVIDADEPREVISTA 
                                                      FROM TALHAO 
                                                      WHERE IDTALHAO = ? ", new object[] { idPlanoPlantio }, "");

                if (talhao == null || talhao.Count == 0)
                {
                    // A missing plot gives 0. The six-argument finder passes that 0 straight back
                    // as the rate and does not try the plan average.
                    return 0;
                }
                return MobileContext.Instance.ConvertStringToDecimal(talhao[0].produtividadaePrevista.ToString());
            }
            catch
            {
                return 0;
            }

        }

        /// <summary>
        /// Values follow the SET order, with the occurrence id last.
        /// </summary>
        public void updateOcorrenciaIdentificada(long idOcorrenciaIdentificada, decimal percentualPerda, long idOcorrenciaDegenerativa, long idSafra, long? idPropriedade, long? idPlanoPlantio, string recomendacao, decimal produtividadeProdutor, decimal? produtPrevista)
        {
            // idPlanoPlantio is written to IDTALHAO and idPropriedade to IDPROPRIEDADE.
            // Attendance, record date, level and control flag keep their stored values.
            Execute(@" UPDATE OCORRENCIAIDENTIFICADA SET IDTALHAO = ?, IDPROPRIEDADE = ?, IDSAFRA = ?, 
						RECOMENDACOESTECNICAS = ?, PERCENTUALDEPERDA = ?, PRODUTIVIDADEDOPRODUTOR = ?, PRODUTIVIDADEPREVISTA = ? 
						WHERE IDOCORRENCIAIDENTIFICADA = ? ",
                        new object[] { idPlanoPlantio, idPropriedade, idSafra, recomendacao, percentualPerda, produtividadeProdutor, produtPrevista, idOcorrenciaIdentificada }, true);
        }

        /// <summary>
        /// Narrow update used by the recalculation. Only the two yield columns of one occurrence
        /// change, so its loss, plot and dates stay as they were.
        /// </summary>
        public void updateOcorrenciaIdentificada(decimal produtividadeProdutor, decimal produtivPrevista, long idOcorrenciaIdentificada)
        {
            Execute(@" UPDATE OCORRENCIAIDENTIFICADA SET PRODUTIVIDADEDOPRODUTOR = ?, PRODUTIVIDADEPREVISTA = ? WHERE IDOCORRENCIAIDENTIFICADA = ? ",
                       new object[] { produtividadeProdutor, produtivPrevista, idOcorrenciaIdentificada }, true);
        }

        /// <summary>
        /// Occurrences in active or unflagged seasons of the current branch. An idParceiro of -1
        /// lists all partners, a null idAtendimento lists all attendances, and a null date goes
        /// back 100 years.
        /// </summary>
        public List<OcorrenciaIdentificada> findOcorrenciasSafraVigentePorProdutor(long idParceiro, DateTime? data, long? idAtendimento)
        {
            // Returns either a SQL condition over the given user, partner and location columns or
            // the marker DESATIVADO, which is checked further down.
            var filtroLocais = ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_ASSISTENCIATECNICA", "A.IDUSUARIO", "A.IDPARCEIRO", "VI.IDLOCAL");
            // The stored SQL has an @IDUSUARIO marker that is replaced with the current user id.
            var spLocalPorUsuario = SP_LOCALPORUSUARIO.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

            // Latest DATACADASTRO per season, property link and plot, taken across occurrences and
            // inspections together.
            string tabelaEV = $@"(SELECT IDSAFRA,
                                                         IDVINCULOIMOBILIARIO,
                                                         IDTALHAO,
                                                         MAX(DATACADASTRO) DATACADASTRO
                                                    FROM (SELECT 'O' AS TIPO,
                                                                 IDOCORRENCIAIDENTIFICADA AS ID,
                                                                 IDSAFRA,
                                                                 IDVINCULOIMOBILIARIO,
                                                                 IDTALHAO,
                                                                 DATACADASTRO
                                                            FROM OCORRENCIAIDENTIFICADA
                                                           WHERE DATACADASTRO IS NOT NULL
                                                          UNION
                                                          SELECT 'V' AS TIPO,
                                                                 IDVISTORIA AS ID,
                                                                 IDSAFRA,
                                                                 IDVINCULOIMOBILIARIO,
                                                                 IDTALHAO,
                                                                 DATACADASTRO
                                                            FROM VISTORIA
                                                           WHERE DATACADASTRO IS NOT NULL) OI
                                                   GROUP BY IDSAFRA, IDVINCULOIMOBILIARIO, IDTALHAO)";
            // BLOQUEADO is 1 when this occurrence is not the newest event of its season, link and
            // plot. The join only matches on the newest date.
            var sql = string.Format(@"SELECT OI.IDOCORRENCIAIDENTIFICADA AS IDOCORRENCIAIDENTIFICADA,
                                        S.IDSAFRA AS IDSAFRA,
                                        S.DESCRICAO AS SAFRA,
                                        COALESCE(UMP.SIGLA, '{0}') AS SIGLAPRODUTIVIDADE,
                                        VI.IDPROPRIEDADE AS IDPROPRIEDADE,
                                        VI.IDVINCULOIMOBILIARIO,
                                        VI.IDLOCAL, 
                                        P.DESCRICAO ||' - '|| LO.DESCRICAO AS PROPRIEDADE, 
                                        T.IDTALHAO AS IDTALHAO, 
                                        T.NOME AS TALHAO,
                                        TP.IDTIPODEOCORRENCIA AS IDTIPODEOCORRENCIA,
                                        TP.DESCRICAO AS TIPODEOCORRENCIA,
                                        OG.IDOCORRENCIADEGENERATIVA AS IDOCORRENCIADEGENERATIVA,
                                        OG.DESCRICAO AS OCORRENCIADEGENERATIVA,
                                        OI.IDNIVELDECOMPROMETIMENTO AS IDNIVELDECOMPROMETIMENTO,
                                        NC.DESCRICAO AS NIVELDECOMPROMETIMENTO, 
                                        OI.ESPECIFICACAO AS ESPECIFICACAO, 
                                        OI.RECOMENDACOESTECNICAS AS RECOMENDACOESTECNICAS, 
                                        OI.PERCENTUALDEPERDA AS PERCENTUALDEPERDA,
                                        OI.PRODUTIVIDADEDOPRODUTOR AS PRODUTIVIDADEDOPRODUTOR, 
                                        OI.DATACADASTRO AS DATACADASTRO, 
                                        OI.PRODUTIVIDADEPREVISTA AS PRODUTIVIDADEPREVISTA, 
                                        OI.NECESSITACONTROLE AS NECESSITACONTROLE,
                                        A.IDATENDIMENTO AS IDATENDIMENTO,
                                        A.DATAINICIO AS DATAINICIO,
                                        A.IDPARCEIRO AS IDPARCEIRO,
                                        PARC.NOME AS NOME_PARCEIRO,
                                        CASE 
                                          WHEN EV.DATACADASTRO IS NULL 
                                          THEN 1 
                                          ELSE 0 
                                        END BLOQUEADO
                                   FROM OCORRENCIAIDENTIFICADA OI
                                  INNER JOIN ATENDIMENTO A ON (A.IDATENDIMENTO = OI.IDATENDIMENTO) 
                                   LEFT JOIN PARCEIRO PARC ON (A.IDPARCEIRO = PARC.IDPARCEIRO)
                                  INNER JOIN OCORRENCIADEGENERATIVA OG ON (OI.IDOCORRENCIADEGENERATIVA = OG.IDOCORRENCIADEGENERATIVA)
                                  INNER JOIN TIPODEOCORRENCIA TP ON (TP.IDTIPODEOCORRENCIA = OG.IDTIPODEOCORRENCIA)
                                  INNER JOIN SAFRA S ON (S.IDSAFRA = OI.IDSAFRA) 
                                   LEFT JOIN TALHAO T ON (OI.IDTALHAO = T.IDTALHAO) 
                                   LEFT JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = OI.IDVINCULOIMOBILIARIO)
                                   LEFT JOIN LOCAL LO ON (LO.IDLOCAL = VI.IDLOCAL)
                                   LEFT JOIN PROPRIEDADE P ON (P.IDPROPRIEDADE = VI.IDPROPRIEDADE) 
                                   LEFT JOIN NIVELDECOMPROMETIMENTO NC ON (OI.IDNIVELDECOMPROMETIMENTO = NC.IDNIVELDECOMPROMETIMENTO) 
                                   LEFT JOIN CULTURA C ON (C.IDCULTURA = S.IDCULTURA)
                                   LEFT JOIN UNIDADEDEMEDIDA UMP ON (UMP.IDUNIDADEDEMEDIDA = C.IDUNIDADEMEDIDAPRODUTIVIDADE)
                                   LEFT JOIN {1} EV ON OI.IDSAFRA = EV.IDSAFRA
                                                       AND VI.IDVINCULOIMOBILIARIO = EV.IDVINCULOIMOBILIARIO
                                                       AND COALESCE(OI.IDTALHAO, -1) = COALESCE(EV.IDTALHAO, -1)
                                                       AND OI.DATACADASTRO = EV.DATACADASTRO
                                  WHERE (? = -1 OR A.IDPARCEIRO = ?)
                                    AND (S.ATIVO = 1 OR S.ATIVO IS NULL) 
                                    AND A.IDFILIAL = ?
                                    AND (? IS NULL OR A.IDATENDIMENTO = ?)
                                    AND DATE(OI.DATACADASTRO) >= DATE(?)  AND  (VI.IDLOCAL IN (" + spLocalPorUsuario + @") OR VI.IDPROPRIEDADE IS NULL) ", MobileContext.Instance.getUnidadeDeMedidaProdutividade().sigla, tabelaEV);

            // When location filtering is switched off, only the user's own attendances are listed.
            // Otherwise the configured filter is appended.
            if (filtroLocais == "DESATIVADO")
            {
                // The user id from the context is formatted into the SQL text as a number instead
                // of being bound.
                sql += $" AND A.IDUSUARIO = {MobileContext.Instance.getIdUsuario()} ";
            }
            else
            {
                // The configured condition is appended as it is, and it uses the A and VI aliases
                // named in the call above.
                sql += $" AND {filtroLocais}";
            }

            // Argument order follows the placeholders: partner twice, branch, attendance twice,
            // then the start date.
            return Select<OcorrenciaIdentificada>(sql, new object[] { idParceiro, idParceiro, MobileContext.Instance.getIdFilial(), idAtendimento, idAtendimento, data.GetValueOrDefault(Contexto.Instance.DataHoraAtual.AddYears(-100)) }, "ORDER BY OI.DATACADASTRO DESC");
        }

        /// <summary>
        /// Levels of the user's business group, sorted by description.
        /// </summary>
        public List<NivelDeComprometimento> findNivelComprometimento()
        {
            return Select<NivelDeComprometimento>(@"SELECT 
                                          IDNIVELDECOMPROMETIMENTO,
                                          SIGLA,
                                          DESCRICAO 
                                         FROM NIVELDECOMPROMETIMENTO 
                                         WHERE IDGRUPOEMPRESARIAL = ? ORDER BY DESCRICAO", MobileContext.Instance.getIdGrupoEmpresarial(), "");
        }

        /// <summary>
        /// Occurrences of one type within the user's business group.
        /// </summary>
        public List<OcorrenciaDegenerativa> findOcorrenciaPorTipo(long idTipoDeOcorrencia)
        {
            // Parameters follow the placeholders: the type first, then the user's business group.
            return Select<OcorrenciaDegenerativa>(@"SELECT
                                           IDOCORRENCIADEGENERATIVA,
                                           CODIGO,
                                           DESCRICAO FROM OCORRENCIADEGENERATIVA 
                                          WHERE IDTIPODEOCORRENCIA = ? AND 
                                           IDGRUPOEMPRESARIAL = ? ORDER BY DESCRICAO", new object[] { idTipoDeOcorrencia, MobileContext.Instance.getIdGrupoEmpresarial() }, "");
        }

        /// <summary>
        /// All occurrence types of the user's business group, sorted by description. The overload
        /// further down filters by one degenerative occurrence instead.
        /// </summary>
        public List<TipoOcorrencia> findTipoOcorrencia()
        {
            return Select<TipoOcorrencia>(@"SELECT IDTIPODEOCORRENCIA, 
                                                      CODIGO, 
                                                      DESCRICAO
                                                 FROM TIPODEOCORRENCIA
                                                 WHERE IDGRUPOEMPRESARIAL = ? 
                                                ORDER BY DESCRICAO", new object[] { MobileContext.Instance.getIdGrupoEmpresarial() }, "");
        }

        /// <summary>
        /// Points of an occurrence in id order. Nothing is returned unless the occurrence belongs
        /// to the given property.
        /// </summary>
        public List<OcorrenciaIdentificadaPonto> findPontosOcorrenciaIdentificada(long idOcorrenciaIdentificada, long idPropriedade)
        {
            // The property check is on OI.IDPROPRIEDADE itself, not on the property link. Points
            // of an occurrence stored without IDPROPRIEDADE are therefore never returned.
            object[] parameters = { idOcorrenciaIdentificada, idPropriedade };
            return Select<OcorrenciaIdentificadaPonto>(@"SELECT OIP.IDOCORRENCIAIDENTIFICADAPONTO AS IDOCORRENCIAIDENTIFICADAPONTO,
                                        OIP.LATITUDE AS LATITUDE,
                                        OIP.LONGITUDE AS LONGITUDE,
                                        OIP.ALTITUDE AS ALTITUDE,
                                        OIP.DESCRICAO AS DESCRICAO,
                                        OIP.ORDEM AS ORDEM,
                                        OIP.PONTOINICIO AS PONTOINICIO
                                   FROM OCORRENCIAIDENTIFICADAPONTO OIP
                                        INNER JOIN OCORRENCIAIDENTIFICADA OI ON (OIP.IDOCORRENCIAIDENTIFICADA = OI.IDOCORRENCIAIDENTIFICADA)
                                  WHERE OI.IDOCORRENCIAIDENTIFICADA = ?
                                    AND OI.IDPROPRIEDADE = ?
                               ORDER BY IDOCORRENCIAIDENTIFICADAPONTO", parameters, "");
        }

        /// <summary>
        /// Inserts or updates one occurrence and reports whether the statement wrote a row. The id
        /// -1 selects the insert path. Any other id is taken as an existing row, so an unknown id
        /// makes the update match nothing and the method return false.
        /// </summary>
        public bool Salvar(OcorrenciaIdentificada ocorrenciaIdentificada)
        {
            // Filled in the placeholder order of whichever statement the switch picks.
            List<object> parameters = new List<object>();
            string sql = null;
            // Update is the default. Only the -1 check below switches it to insert.
            DCTipoOperacao tipoOperacao = DCTipoOperacao.Alteracao;

            // An id of -1 marks a new record. The next sequence id is written back into the
            // object, so the caller sees it after saving.
            if (ocorrenciaIdentificada.idOcorrenciaIdentificada == -1)
            {
                // getNextID receives the table name, and its result becomes both the row key and
                // the object's id.
                ocorrenciaIdentificada.idOcorrenciaIdentificada = DralaTra.getInstance().getNextID("OCORRENCIAIDENTIFICADA");
                tipoOperacao = DCTipoOperacao.Insercao;
            }

            switch (tipoOperacao)
            {
                case DCTipoOperacao.Insercao:
                    // Eighteen columns and eighteen placeholders. The Add calls below must follow
                    // this column list one for one.
                    sql = @"INSERT 
                                       INTO OCORRENCIAIDENTIFICADA(IDOCORRENCIAIDENTIFICADA,  
                                                                   NECESSITACONTROLE,  
                                                                   ESPECIFICACAO,  
                                                                   RECOMENDACOESTECNICAS,  
                                                                   PERCENTUALDEPERDA,  
                                                                   IDTALHAO,  
                                                                   IDNIVELDECOMPROMETIMENTO, 
                                                                   IDOCORRENCIADEGENERATIVA,  
                                                                   IDATENDIMENTO,  
                                                                   IDSAFRA,  
                                                                   IDVINCULOIMOBILIARIO,  
                                                                   DATACADASTRO,  
                                                                   PRODUTIVIDADEDOPRODUTOR,  
                                                                   PRODUTIVIDADEPREVISTA, 
                                                                   PRODUTIVIDADEANTERIOR,
                                                                   AREA,
                                                                   IDTALHAOFISICO,
                                                                   IDVARIEDADE)
                                       VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";

                    parameters.Add(ocorrenciaIdentificada.idOcorrenciaIdentificada);
                    // The boolean is stored as 1 or 0.
                    parameters.Add(ocorrenciaIdentificada.necessitaControle ? 1 : 0);
                    // Null text is stored as an empty string, so after a save these two columns
                    // are never NULL.
                    parameters.Add(ocorrenciaIdentificada.especificacao ?? "");
                    parameters.Add(ocorrenciaIdentificada.recomendacoesTecnicas ?? "");
                    // The loss is always stored as a positive number, so -5 and 5 are kept alike.
                    parameters.Add(Math.Abs((decimal)ocorrenciaIdentificada.percentualDePerda));
                    // idPlanoPlantio is the value written to IDTALHAO.
                    parameters.Add(ocorrenciaIdentificada.idPlanoPlantio);
                    parameters.Add(ocorrenciaIdentificada.idNivelDeComprometimento);
                    parameters.Add(ocorrenciaIdentificada.idOcorrenciaDegenerativa);
                    parameters.Add(ocorrenciaIdentificada.idAtendimento);
                    parameters.Add(ocorrenciaIdentificada.idSafra);
                    parameters.Add(ocorrenciaIdentificada.idVinculoImobiliario);
                    // The record date is set only on insert, from the app clock.
                    parameters.Add(Contexto.Instance.DataHoraAtual);
                    parameters.Add(ocorrenciaIdentificada.produtividadeProdutor);
                    parameters.Add(ocorrenciaIdentificada.produtividadePrevista);
                    parameters.Add(ocorrenciaIdentificada.produtividadeAnterior);
                    parameters.Add(ocorrenciaIdentificada.area);
                    parameters.Add(ocorrenciaIdentificada.IDTalhaoFisico);
                    parameters.Add(ocorrenciaIdentificada.IDVariedade);
                    break;

                // Twelve columns are set. IDTALHAOFISICO and IDVARIEDADE can change here, even
                // though the plot itself cannot.
                case DCTipoOperacao.Alteracao:
                    // Plot, attendance, season, property link and record date are not changed on
                    // update.
                    sql = @"UPDATE OCORRENCIAIDENTIFICADA 
                                        SET NECESSITACONTROLE = ?, 
                                            ESPECIFICACAO = ?, 
                                            RECOMENDACOESTECNICAS = ?,
                                            PERCENTUALDEPERDA = ?, 
                                            IDNIVELDECOMPROMETIMENTO = ?, 
                                            IDOCORRENCIADEGENERATIVA = ?,
                                            PRODUTIVIDADEDOPRODUTOR = ?, 
                                            PRODUTIVIDADEPREVISTA = ?, 
                                            PRODUTIVIDADEANTERIOR = ?,
                                            AREA = ?,
                                            IDTALHAOFISICO = ?,
                                            IDVARIEDADE = ?
                                      WHERE IDOCORRENCIAIDENTIFICADA = ?";

                    // Values must follow the SET order, with the id last for the WHERE.
                    parameters.Add(ocorrenciaIdentificada.necessitaControle ? 1 : 0);
                    parameters.Add(ocorrenciaIdentificada.especificacao ?? "");
                    parameters.Add(ocorrenciaIdentificada.recomendacoesTecnicas ?? "");
                    parameters.Add(Math.Abs((decimal)ocorrenciaIdentificada.percentualDePerda));
                    parameters.Add(ocorrenciaIdentificada.idNivelDeComprometimento);
                    parameters.Add(ocorrenciaIdentificada.idOcorrenciaDegenerativa);
                    parameters.Add(ocorrenciaIdentificada.produtividadeProdutor);
                    parameters.Add(ocorrenciaIdentificada.produtividadePrevista);
                    parameters.Add(ocorrenciaIdentificada.produtividadeAnterior);
                    parameters.Add(ocorrenciaIdentificada.area);
                    parameters.Add(ocorrenciaIdentificada.IDTalhaoFisico);
                    parameters.Add(ocorrenciaIdentificada.IDVariedade);
                    parameters.Add(ocorrenciaIdentificada.idOcorrenciaIdentificada);
                    break;
            }

            // True only when at least one row was written.
            return Execute(sql, parameters.ToArray(), true) > 0;
        }

        /// <summary>
        /// Removes the occurrence and its images, points and follow-up flow in one transaction.
        /// </summary>
        public bool Excluir(long IDOcorrenciaIdentificada)
        {
            // Child rows are removed before the occurrence row, all inside one transaction, so a
            // failure at any step leaves none of them deleted.
            try
            {
                BeginTransaction();

                // RemoverFilhos receives the child table, its key column and the id. A false
                // result is turned into an exception so the catch rolls back.
                if (!this.RemoverFilhos("OCORRENCIAIMAGEM", "IDOCORRENCIAIDENTIFICADA", IDOcorrenciaIdentificada))
                    throw new Exception();

                if (!this.RemoverFilhos("OCORRENCIAIDENTIFICADAPONTO", "IDOCORRENCIAIDENTIFICADA", IDOcorrenciaIdentificada))
                    throw new Exception();

                // The follow-up flow rows are the last children removed before the occurrence row
                // itself.
                if (!this.RemoverFilhos("FLUXODEATIVIDADEACOMPANHAMENTOOCORRENCIA", "IDOCORRENCIAIDENTIFICADA", IDOcorrenciaIdentificada))
                    throw new Exception();

                // Exactly one row must go. An unknown id therefore fails and rolls back the child
                // deletions too.
                if (Delete("OCORRENCIAIDENTIFICADA", IDOcorrenciaIdentificada, true) != 1)
                    throw new Exception();

                // Reached only after all four deletes have succeeded.
                Commit(true);
                return true;
            }
            catch
            {
                // Rollback undoes the child deletes already done. The caller only sees false,
                // without the cause.
                Rollback();
                return false;
            }
        }

        /// <summary>
        /// Planted area (TIPO 1) of a partner. -1 means any season or any property. For the plot,
        /// -1 means only plantings without a plot.
        /// </summary>
        public decimal GetAreaPlantioProdutor(long idParceiro, long idSafra, long idPropriedade, long idTalhao)
        {
            // The -1 tests let one statement serve any mix of filters. Each filter value is bound
            // twice, once for the -1 test and once for the match. COALESCE turns a sum over no
            // rows into 0 instead of null.
            var sql = $@"SELECT COALESCE(SUM(COALESCE(AREA,0)), 0) AS AREA
                                        FROM PLANTIOCOLHEITA PC
                                        INNER JOIN ATENDIMENTO A  ON (A.IDATENDIMENTO = PC.IDATENDIMENTO)
                                        WHERE IDPARCEIRO = ? AND TIPO = 1
                                            AND (? = -1 OR IDSAFRA = ?)
                                            AND (? = -1 OR IDPROPRIEDADE = ?)
                                            AND ((? = -1 and IDTALHAO is null) OR IDTALHAO = ?)";
            // Seven values in placeholder order: the partner, then season, property and plot twice
            // each.
            var area = ExecuteScalar<decimal>(sql, new object[] {
                idParceiro,
                idSafra,
                idSafra,
                idPropriedade,
                idPropriedade,
                idTalhao,
                idTalhao }, "");
            // Falls back to the plot's own area only when nothing is planted and a plot was given.
            // Otherwise the sum, which may be 0, is returned.
            if (area > 0)
                return area;


            // The plot's own area is read only when a plot id was given. With -1 the zero sum is
            // returned as it is.
            if (idTalhao != -1)
            {
                area = ExecuteScalar<decimal>("SELECT AREA FROM TALHAO WHERE IDTALHAO = ?", new object[] { idTalhao }, "");
            }

            return area;

        }

        /// <summary>
        /// SQL text read from the attribute on the procedure enum value.
        /// </summary>
        private string SP_LOCALPORUSUARIO = Attributes.KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();

        /// <summary>
        /// Row shape shared by the event and plan queries. Columns a query does not select stay at
        /// their defaults.
        /// </summary>
        public class ProdutividadeDoPlanoDeInsumo
        {
            [Column("IDVINCULOIMOBILIARIO")]
            public long? IDVinculoImobiliario { get; set; }

            [Column("IDPROPRIEDADE")]
            public long? IDPropriedade { get; set; }

            /// <summary>
            /// The event query turns a null occurrence AREA into 0 but leaves inspection AREA as
            /// stored.
            /// </summary>
            [Column("AREA")]
            public decimal? Area { get; set; }

            [Column("PRODUTIVIDADEPREVISTA")]
            public decimal? ProdutividadePrevista { get; set; }

            /// <summary>
            /// Filled from the stored yield by the event query and from the computed average by the
            /// multiple-occurrence queries.
            /// </summary>
            [Column("PRODUTIVIDADEDOPRODUTOR")]
            public decimal? ProdutividadeDoProdutor { get; set; }

            [Column("PRODUTIVIDADEANTERIOR")]
            public decimal ProdutividadeAnterior { get; set; }
        }

        /// <summary>
        /// isVistoria decides which fields are meaningful: the inspection area and rate, or the
        /// occurrence area and loss.
        /// </summary>
        public class VistOcorrencia
        {
            public bool isVistoria { get; set; }
            public decimal? areaVistoria { get; set; }
            public decimal? areaOcorrencia { get; set; }
            /// <summary>
            /// A loss percentage, not a fraction. The fold divides it by 100.
            /// </summary>
            public decimal? perdaOcorrencia { get; set; }
            /// <summary>
            /// Set only on inspection entries. Occurrence entries leave it null.
            /// </summary>
            public long? idTalhao { get; set; }
            /// <summary>
            /// Inspection forecast, used as the rate on its plot area during the fold.
            /// </summary>
            public decimal? produtVistoria { get; set; }
            public DateTime dataCadastro { get; set; }
        }

        /// <summary>
        /// Newest occurrence or inspection of a season, optionally for one property link (-1 means
        /// any) and one partner (null means any). It returns null when there is none.
        /// </summary>
        public ProdutividadeDoPlanoDeInsumo getEventosDeVistoriaOcorrencia(long IDSafra, long? IDParceiro, long IDVinculoImobiliario, long IDTalhao)
        {
            // Season and link are bound twice for each half of the UNION, then the partner twice.
            object[] parameters = { IDSafra, IDVinculoImobiliario, IDVinculoImobiliario, IDSafra, IDVinculoImobiliario, IDVinculoImobiliario, IDParceiro, IDParceiro };
            // The UNION keeps the first half's column names, so both halves list their columns in
            // the same order, and EV.* is then mapped by those names. The property link is an
            // INNER JOIN here, so events without a link are left out.
            return Select<ProdutividadeDoPlanoDeInsumo>(@"SELECT EV.* 
                                                               FROM (SELECT 'O' AS TIPO,
                                                                            OCORRENCIAIDENTIFICADA.IDOCORRENCIAIDENTIFICADA AS ID,
                                                                            OCORRENCIAIDENTIFICADA.IDSAFRA,
                                                                            VI.IDVINCULOIMOBILIARIO,
                                                                            VI.IDPROPRIEDADE,
                                                                            OCORRENCIAIDENTIFICADA.IDTALHAO,
                                                                            OCORRENCIAIDENTIFICADA.PRODUTIVIDADEDOPRODUTOR,
                                                                            OCORRENCIAIDENTIFICADA.PERCENTUALDEPERDA,
                                                                            OCORRENCIAIDENTIFICADA.PRODUTIVIDADEPREVISTA,
                                                                            OCORRENCIAIDENTIFICADA.PRODUTIVIDADEANTERIOR,
                                                                            OCORRENCIAIDENTIFICADA.DATACADASTRO,
                                                                            OCORRENCIAIDENTIFICADA.IDATENDIMENTO,
                                                                            COALESCE(OCORRENCIAIDENTIFICADA.AREA, 0) AS AREA
                                                                       FROM OCORRENCIAIDENTIFICADA
                                                                       INNER JOIN VINCULOIMOBILIARIO VI ON OCORRENCIAIDENTIFICADA.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                                                      WHERE DATACADASTRO IS NOT NULL
                                                                        AND IDSAFRA = ?
                                                                        AND (? = -1 OR VI.IDVINCULOIMOBILIARIO = ?)
                                                                     UNION
                                                                     SELECT 'V' AS TIPO,
                                                                            VISTORIA.IDVISTORIA AS ID,
                                                                            VISTORIA.IDSAFRA,
                                                                            VI.IDVINCULOIMOBILIARIO,
                                                                            VI.IDPROPRIEDADE,
                                                                            VISTORIA.IDTALHAO,
                                                                            VISTORIA.PRODUTIVIDADEDOPRODUTOR,
                                                                            VISTORIA.PERCENTUALDEPERDA,
                                                                            VISTORIA.PRODUTIVIDADEPREVISTA,
                                                                            VISTORIA.PRODUTIVIDADEANTERIOR,
                                                                            VISTORIA.DATACADASTRO,
                                                                            VISTORIA.IDATENDIMENTO,
                                                                            VISTORIA.AREA
                                                                       FROM VISTORIA
                                                                       INNER JOIN VINCULOIMOBILIARIO VI ON VISTORIA.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                                                      WHERE DATACADASTRO IS NOT NULL
                                                                        AND IDSAFRA = ?
                                                                        AND (? = -1 OR VI.IDVINCULOIMOBILIARIO = ?)) EV
                                                              INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = EV.IDATENDIMENTO
                                                              WHERE (A.IDPARCEIRO = ? OR ? IS NULL)
                                                              ORDER BY DATACADASTRO DESC
                                                                LIMIT 1", parameters, "").FirstOrDefault();
        }

        /// <summary>
        /// An idVinculoImobiliario of -1 covers all property links of the partner.
        /// </summary>
        public decimal findProdutividadeDoPlanoInsumo_ParaOcorrenciaMultipla(long idSafra, long idParceiro, long? idVinculoImobiliario)
        {
            // Area-weighted mean of planting forecasts per property, and the first group is taken.
            // A missing area counts as 1 in the divisor. For example, 10 at 50 and 30 at 60 give
            // (500 + 1800) / 40 = 57.5.
            var lsProtPlantio = Select<ProdutividadeDoPlanoDeInsumo>(@"SELECT SUM(COALESCE(PC.AREA * PC.PRODUTIVIDADEPREVISTA, 0)) / SUM(COALESCE(PC.AREA,1)) AS PRODUTIVIDADEDOPRODUTOR,
                                                                                                                    SUM(COALESCE(PC.AREA,0)) AS AREA,
                                                                                                                    VI.IDPROPRIEDADE
                                                                                                             FROM PLANTIOCOLHEITA PC
                                                                                                              INNER JOIN ATENDIMENTO A  ON (A.IDATENDIMENTO = PC.IDATENDIMENTO)
                                                                                                              INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PC.IDVINCULOIMOBILIARIO
                                                                                                             WHERE A.IDPARCEIRO = ?
                                                                                                               AND PC.IDSAFRA = ?
                                                                                                               AND (VI.IDVINCULOIMOBILIARIO = ? OR ? = -1)
                                                                                                               AND PC.TIPO = 1 
                                                                                                             GROUP BY VI.IDPROPRIEDADE", new object[] {
                                                                                                                 idParceiro,
                                                                                                                 idSafra,
                                                                                                                 idVinculoImobiliario,
                                                                                                                 idVinculoImobiliario}, "");

            // The first query is grouped, so it returns no row when nothing matches, and the input
            // plan is tried next.
            if (lsProtPlantio != null && lsProtPlantio.Count > 0)
                return lsProtPlantio.First().ProdutividadeDoProdutor.GetValueOrDefault();

            // This query has no GROUP BY, so SQLite returns one row even when nothing matches. Its
            // null average becomes 0 through GetValueOrDefault.
            List<ProdutividadeDoPlanoDeInsumo> lsProtPlanoInsumo = Select<ProdutividadeDoPlanoDeInsumo>(@"SELECT SUM(COALESCE(PI.AREA * PRODUTIVIDADEPREVISTA, 0)) / SUM(COALESCE(PI.AREA,1)) AS PRODUTIVIDADEDOPRODUTOR,
                                                                                                                  SUM(COALESCE(PI.AREA,0)) AS AREA
                                                                                                           FROM PLANODEINSUMO PI
                                                                                                            INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PI.IDVINCULOIMOBILIARIO
                                                                                                            INNER JOIN ATENDIMENTO A  ON (A.IDATENDIMENTO = PI.IDATENDIMENTO)
                                                                                                           WHERE A.IDPARCEIRO = ? 
                                                                                                             AND PI.IDSAFRA = ?
                                                                                                             AND (PI.IDVINCULOIMOBILIARIO = ? OR ? = -1)", new object[] {
                                                                                                                  idParceiro,
                                                                                                                 idSafra,
                                                                                                                 idVinculoImobiliario,
                                                                                                                 idVinculoImobiliario}, "");
            if (lsProtPlanoInsumo != null && lsProtPlanoInsumo.Count > 0)
                return lsProtPlanoInsumo.First().ProdutividadeDoProdutor.GetValueOrDefault();

            // Reached only if the plan query returns no row at all.
            return 0;

        }

        /// <summary>
        /// Inserts one occurrence with values the caller has already computed, including its id,
        /// and returns whether a row was written. NecessitaControle arrives as a decimal and is
        /// stored as given.
        /// </summary>
        public bool SalvarOcorrenciaMultipla(
                                        long IDAtendimento,
                                        long IDParceiro,
                                        decimal NecessitaControle,
                                        decimal ProdutividadeProdutor,
                                        decimal ProdutividadePrevista,
                                        decimal ProdutividadeAnterior,
                                        decimal PercentualPerda,
                                        decimal area,
                                        string Especificacao,
                                        long? IDOcorrencia,
                                        long? IDNivelComprometimento,
                                        long IDSafra,
                                        long IDVinculoImobiliario,
                                        long IDOcorrenciaIdentificada)
        {
            // The caller supplies the id, and no sequence is drawn here. Recommendations and plot
            // are stored as null.
            string sql = @"INSERT INTO OCORRENCIAIDENTIFICADA(NECESSITACONTROLE, 
                                                              ESPECIFICACAO,
                                                              RECOMENDACOESTECNICAS, 
                                                              PERCENTUALDEPERDA, 
                                                              IDOCORRENCIADEGENERATIVA, 
                                                              IDNIVELDECOMPROMETIMENTO,
                                                              IDATENDIMENTO, 
                                                              IDTALHAO, 
                                                              IDVINCULOIMOBILIARIO,
                                                              IDSAFRA, 
                                                              IDOCORRENCIAIDENTIFICADA,
                                                              DATACADASTRO, 
                                                              PRODUTIVIDADEDOPRODUTOR, 
                                                              PRODUTIVIDADEPREVISTA,
                                                              PRODUTIVIDADEANTERIOR,
                                                              AREA)
                           VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            // Values follow the column list, with the record date taken from the app clock.
            return Execute(sql, new object[] { NecessitaControle, Especificacao, null,
                                                   PercentualPerda, IDOcorrencia, IDNivelComprometimento,
                                                   IDAtendimento, null, IDVinculoImobiliario, IDSafra,
                                                   IDOcorrenciaIdentificada, Contexto.Instance.DataHoraAtual,
                                                   ProdutividadeProdutor, ProdutividadePrevista,
                                                   ProdutividadeAnterior, area }, true) > 0;
        }

        /// <summary>
        /// Same query as the synchronous version. LIMIT 1 makes the list hold at most one row.
        /// </summary>
        public async Task<List<ProdutividadeDoPlanoDeInsumo>> getEventosDeVistoriaOcorrencia_Async(long IDSafra, long? IDParceiro, long IDVinculoImobiliario, long IDTalhao)
        {
            object[] parameters = { IDSafra, IDVinculoImobiliario, IDVinculoImobiliario, IDSafra, IDVinculoImobiliario, IDVinculoImobiliario, IDParceiro, IDParceiro };
            // The list is returned as it is, so callers test for an empty list rather than for
            // null.
            return await SelectAsync<ProdutividadeDoPlanoDeInsumo>(@"SELECT EV.* 
                                                               FROM (SELECT 'O' AS TIPO,
                                                                            OCORRENCIAIDENTIFICADA.IDOCORRENCIAIDENTIFICADA AS ID,
                                                                            OCORRENCIAIDENTIFICADA.IDSAFRA,
                                                                            VI.IDVINCULOIMOBILIARIO,
                                                                            VI.IDPROPRIEDADE,
                                                                            OCORRENCIAIDENTIFICADA.IDTALHAO,
                                                                            OCORRENCIAIDENTIFICADA.PRODUTIVIDADEDOPRODUTOR,
                                                                            OCORRENCIAIDENTIFICADA.PERCENTUALDEPERDA,
                                                                            OCORRENCIAIDENTIFICADA.PRODUTIVIDADEPREVISTA,
                                                                            OCORRENCIAIDENTIFICADA.PRODUTIVIDADEANTERIOR,
                                                                            OCORRENCIAIDENTIFICADA.DATACADASTRO,
                                                                            OCORRENCIAIDENTIFICADA.IDATENDIMENTO,
                                                                            COALESCE(OCORRENCIAIDENTIFICADA.AREA, 0) AS AREA
                                                                       FROM OCORRENCIAIDENTIFICADA
                                                                       INNER JOIN VINCULOIMOBILIARIO VI ON OCORRENCIAIDENTIFICADA.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                                                      WHERE DATACADASTRO IS NOT NULL
                                                                        AND IDSAFRA = ?
                                                                        AND (? = -1 OR VI.IDVINCULOIMOBILIARIO = ?)
                                                                     UNION
                                                                     SELECT 'V' AS TIPO,
                                                                            VISTORIA.IDVISTORIA AS ID,
                                                                            VISTORIA.IDSAFRA,
                                                                            VI.IDVINCULOIMOBILIARIO,
                                                                            VI.IDPROPRIEDADE,
                                                                            VISTORIA.IDTALHAO,
                                                                            VISTORIA.PRODUTIVIDADEDOPRODUTOR,
                                                                            VISTORIA.PERCENTUALDEPERDA,
                                                                            VISTORIA.PRODUTIVIDADEPREVISTA,
                                                                            VISTORIA.PRODUTIVIDADEANTERIOR,
                                                                            VISTORIA.DATACADASTRO,
                                                                            VISTORIA.IDATENDIMENTO,
                                                                            VISTORIA.AREA
                                                                       FROM VISTORIA
                                                                       INNER JOIN VINCULOIMOBILIARIO VI ON VISTORIA.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                                                      WHERE DATACADASTRO IS NOT NULL
                                                                        AND IDSAFRA = ?
                                                                        AND (? = -1 OR VI.IDVINCULOIMOBILIARIO = ?)) EV
                                                              INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = EV.IDATENDIMENTO
                                                              WHERE (A.IDPARCEIRO = ? OR ? IS NULL)
                                                              ORDER BY DATACADASTRO DESC
                                                                LIMIT 1", parameters, "");
        }
            /// <summary>
            /// Another entry point to Excluir, with the same transaction and the same false result
            /// on failure.
            /// </summary>
            public bool deleteOcorrenciaIdentificada(long idOcorrenciaIdentificada)
        {
            return Excluir(idOcorrenciaIdentificada);
        }

        /// <summary>
        /// New occurrence of a visit; the planting plan goes to IDTALHAO as in the full update.
        /// Returns the new id.
        /// </summary>
        public decimal? insertOcorrenciaIdentificada(long idAtendimento, decimal percentualPerda, long idOcorrenciaDegenerativa, long idSafra, long? idPropriedade, long? idPlanoPlantio, string recomendacao, decimal produtividadeProdutor, decimal? produtPrevista)
        {
            // The id comes from the same sequence that Salvar uses for new rows.
            long id = DralaTra.getInstance().getNextID("OCORRENCIAIDENTIFICADA");
            // Eleven columns and eleven values. As in Salvar, the loss is stored as its absolute
            // value and a null recommendation as an empty string.
            Execute(@"INSERT INTO OCORRENCIAIDENTIFICADA (IDOCORRENCIAIDENTIFICADA, IDATENDIMENTO, PERCENTUALDEPERDA, IDOCORRENCIADEGENERATIVA, IDSAFRA,
                                                      IDPROPRIEDADE, IDTALHAO, RECOMENDACOESTECNICAS, PRODUTIVIDADEDOPRODUTOR, PRODUTIVIDADEPREVISTA, DATACADASTRO)
                      VALUES (?,?,?,?,?,?,?,?,?,?,?)",
                    new object[] { id, idAtendimento, Math.Abs(percentualPerda), idOcorrenciaDegenerativa, idSafra, idPropriedade, idPlanoPlantio, recomendacao ?? "", produtividadeProdutor, produtPrevista, Contexto.Instance.DataHoraAtual }, true);
            // The return type widens the long id to decimal?.
            return id;
        }

        /// <summary>
        /// Types of the occurrences linked to one degenerative occurrence.
        /// </summary>
        public List<TipoOcorrencia> findTipoOcorrencia(long idOcorrenciaDegenerativa)
        {
            // DISTINCT merges joined rows that name the same type.
            return Select<TipoOcorrencia>(@"SELECT DISTINCT T.IDTIPODEOCORRENCIA, T.CODIGO, T.DESCRICAO
                                              FROM TIPODEOCORRENCIA T
                                             INNER JOIN OCORRENCIADEGENERATIVA O ON O.IDTIPODEOCORRENCIA = T.IDTIPODEOCORRENCIA
                                             WHERE O.IDOCORRENCIADEGENERATIVA = ?
                                             ORDER BY T.DESCRICAO", new object[] { idOcorrenciaDegenerativa }, "");
        }

        /// <summary>
        /// Degenerative occurrences of the user's business group, sorted by description.
        /// </summary>
        public List<OcorrenciaDegenerativa> findOcorrenciaDegenerativa()
        {
            return Select<OcorrenciaDegenerativa>(@"SELECT IDOCORRENCIADEGENERATIVA, CODIGO, DESCRICAO
                                                      FROM OCORRENCIADEGENERATIVA
                                                     WHERE IDGRUPOEMPRESARIAL = ?
                                                     ORDER BY DESCRICAO", new object[] { MobileContext.Instance.getIdGrupoEmpresarial() }, "");
        }

        /// <summary>
        /// Partners with occurrences in the season, with their occurrence count.
        /// </summary>
        public List<com.pelnedex.crm.domain.produtor.Produtor> findProdutores(long idSafra)
        {
            // Only partners reached through an attendance with an occurrence in this season
            // appear. The count is of occurrences per partner, and rows are ordered by name.
            return Select<com.pelnedex.crm.domain.produtor.Produtor>(@"SELECT P.IDPARCEIRO, P.NOME AS PRODUTOR, COUNT(OI.IDOCORRENCIAIDENTIFICADA) AS OCORRENCIAS
                                                                     FROM OCORRENCIAIDENTIFICADA OI
                                                                    INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = OI.IDATENDIMENTO
                                                                    INNER JOIN PARCEIRO P ON P.IDPARCEIRO = A.IDPARCEIRO
                                                                    WHERE OI.IDSAFRA = ?
                                                                    GROUP BY P.IDPARCEIRO, P.NOME
                                                                    ORDER BY P.NOME", new object[] { idSafra }, "");
        }

        /// <summary>
        /// True when no later occurrence of the partner in the season exists (by record date, then
        /// by id for the same date).
        /// </summary>
        public bool findIsUltimaOcorrenciaIdentificada(long idSafra, long idParceiro, DateTime dataCadastro, long idOcorrenciaIdentificada)
        {
            // Ties on record date are broken by id, so of two occurrences saved at the same
            // moment, the one with the higher id counts as the later.
            long posteriores = ExecuteScalar<long>(@"SELECT COUNT(*)
                                                      FROM OCORRENCIAIDENTIFICADA OI
                                                     INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = OI.IDATENDIMENTO
                                                     WHERE OI.IDSAFRA = ? AND A.IDPARCEIRO = ?
                                                       AND OI.IDOCORRENCIAIDENTIFICADA <> ?
                                                       AND (OI.DATACADASTRO > ? OR (OI.DATACADASTRO = ? AND OI.IDOCORRENCIAIDENTIFICADA > ?))",
                                                   new object[] { idSafra, idParceiro, idOcorrenciaIdentificada, dataCadastro, dataCadastro, idOcorrenciaIdentificada });
            // Zero later rows means this occurrence is the newest one for the partner and season.
            return posteriores == 0;
        }

        /// <summary>
        /// Images of an occurrence; the file name is the description.
        /// </summary>
        public List<com.pelnedex.crm.domain.ocorrenciaimagem.OcorrenciaImagem> findOcorrenciaImagem(long idOcorrencia)
        {
            // IMAGEMNOME is aliased to DESCRICAO and IDOCORRENCIAIDENTIFICADA to IDOCORRENCIA so
            // the columns match the image entity's names.
            return Select<com.pelnedex.crm.domain.ocorrenciaimagem.OcorrenciaImagem>(@"SELECT IDOCORRENCIAIMAGEM, IDOCORRENCIAIDENTIFICADA AS IDOCORRENCIA, IMAGEM, IMAGEMNOME AS DESCRICAO
                                                                                     FROM OCORRENCIAIMAGEM
                                                                                    WHERE IDOCORRENCIAIDENTIFICADA = ?
                                                                                    ORDER BY IDOCORRENCIAIMAGEM", new object[] { idOcorrencia }, "");
        }
    }
}
