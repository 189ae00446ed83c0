/*
 * Applies the business rules for planting records and for the area figures shown while one is
 * edited. Saving, finding and deleting work either against PlantioColheitaRepository or against
 * the planting list held by RegraAtendimento.atendimento, which these methods read, replace and
 * append to. Errors in the save, find and delete paths are sent to DCUtils.EnviaInsights and
 * returned as a tuple of success flag and message instead of being thrown. The area helpers
 * combine repository totals with figures the user typed as text, parsed with ToDecimal, and return
 * either decimals or text formatted with ToKG, ToMetros or a currency formatter.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using com.pelnedex.crm.domain.plantio;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.domain.planoplantio;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.niveltecnologico;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.domain.pacote;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.domain.plantiocolheita;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.talhao;
using com.pelnedex.crm.arquitetura.repository.safra;

namespace com.pelnedex.crm.arquitetura.regras.plantio
{
	public class RegraPlantio
	{
        /// <summary>
        /// Singleton repositories shared by the methods below; ValidaAreaPlantio instead creates
        /// its own PlantioColheitaRepository in a local variable that hides plantioRep.
        /// </summary>
        static PlantioColheitaRepository plantioRep = PlantioColheitaRepository.Instance;
        static SafraRepository safraRep = SafraRepository.Instance;
        static PropriedadeRepository propriedadeRep = PropriedadeRepository.Instance;

        /// <summary>
        /// Persists a planting, or with emMemoria only records it in the current attendance's list.
        /// Returns (true, null) on success and (false, message) when anything throws, including the
        /// nullable casts below when idAtendimento, area or either unit id is null, or when
        /// DataHoraUltimaAtualizacao has no value.
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizar(com.pelnedex.crm.domain.plantio.Plantio plantio, bool emMemoria = false, bool? novo = null, bool regra = false)
        {
            try
            {
                if (!emMemoria)
                {
                    if (plantio.idPlantio != null)
                    {
                        // For an existing id the stored record's novo flag replaces the novo
                        // argument; if no record is found, Item1 is null and reading novo throws,
                        // so the method returns false.
                        novo = FindPlantio((long)plantio.idPlantio).Item1.novo;
                    }
                    // Without an explicit or stored flag, a null or zero id means insert; e.g.
                    // idPlantio null and novo null take the insert path.
                    if (novo.HasValue ? (bool)novo : plantio.idPlantio.GetValueOrDefault() == 0)
                    {
                        plantio.novo = true;
                        // The repository returns the new key, which replaces idPlantio so later
                        // updates and list lookups match the stored row.
                        plantio.idPlantio = plantioRep.insertPlantio((long)plantio.idAtendimento,
                           (decimal)plantio.area,
                           (long)plantio.idUnidadeDeMedidaArea,
                           (long)plantio.idUnidadeDeMedidaProd,
                           plantio.idSafra,
                           plantio.idVinculoImobiliario,
                           plantio.idPlanoCultivo,
                           plantio.idVariedade,
                           plantio.observacao,
                           plantio.idNivelTecnologico,
                           plantio.produtividadePrevista,
                           plantio.potencialCompra,
                           plantio.idTipoPlantio,
                           plantio.dataInicial,
                            plantio.dataFinal,
                            plantio.IDTalhaoFisico,
                            plantio.PrevisaoColheita,
                           plantio.DataHoraUltimaAtualizacao.Value
                           );

                        // With regra, the attendance's in-memory list is kept in step with the
                        // insert, and the list is created if none exists yet.
                        if (regra)
                        {
                            if (RegraAtendimento.atendimento.listPlantio == null)
                                RegraAtendimento.atendimento.listPlantio = new List<com.pelnedex.crm.domain.plantio.Plantio>();

                            RegraAtendimento.atendimento.listPlantio.Add(plantio);
                        }
                    }
                    else
                    {
                        plantioRep.updatePlantio((long)plantio.idPlantio,
                           (decimal)plantio.area,
                           (long)plantio.idUnidadeDeMedidaArea,
                           (long)plantio.idUnidadeDeMedidaProd,
                           plantio.idSafra,
                           plantio.idVinculoImobiliario,
                           plantio.idPlanoCultivo,
                           plantio.idVariedade,
                           plantio.observacao,
                           plantio.idNivelTecnologico,
                           plantio.produtividadePrevista,
                           plantio.potencialCompra,
                           plantio.idTipoPlantio,
                           plantio.dataInicial,
                            plantio.dataFinal,
                            plantio.IDTalhaoFisico,
                            (long)plantio.idAtendimento,
                            plantio.PrevisaoColheita,
                           plantio.DataHoraUltimaAtualizacao.Value
                           );

                        if (regra)
                        {
                            plantio.alterado = true;

                            // Replaces the copy with the same id: Remove with a null match does
                            // nothing, so a planting absent from the list is simply appended. The
                            // list must already exist on this path.
                            RegraAtendimento.atendimento.listPlantio.Remove(RegraAtendimento.atendimento.listPlantio.Where(s => s.idPlantio == plantio.idPlantio).FirstOrDefault());
                            RegraAtendimento.atendimento.listPlantio.Add(plantio);
                            // Re-sorting by id builds a new List, so any code holding the old list
                            // reference will not see this change.
                            RegraAtendimento.atendimento.listPlantio = RegraAtendimento.atendimento.listPlantio.OrderBy(s => s.idPlantio).ToList();
                        }
                    }
                }
                else
                {
                    // In memory, a null or zero id marks a planting never saved; it gets the next
                    // key from DralaTra.getNextID for PLANTIOCOLHEITA so it can later be found and
                    // replaced by id.
                    if (plantio.idPlantio.GetValueOrDefault() == 0)
                    {
                        plantio.idPlantio = DralaTra.getInstance().getNextID("PLANTIOCOLHEITA");
                        plantio.novo = true;

                        if (RegraAtendimento.atendimento.listPlantio == null)
                            RegraAtendimento.atendimento.listPlantio = new List<com.pelnedex.crm.domain.plantio.Plantio> { plantio };
                        else RegraAtendimento.atendimento.listPlantio.Add(plantio);
                    }
                    else
                    {
                        // Existing plantings are flagged alterado, replaced by id and the list
                        // re-sorted, as in the database path.
                        plantio.alterado = true;
                        RegraAtendimento.atendimento.listPlantio.Remove(RegraAtendimento.atendimento.listPlantio.Where(s => s.idPlantio == plantio.idPlantio).FirstOrDefault());
                        RegraAtendimento.atendimento.listPlantio.Add(plantio);
                        RegraAtendimento.atendimento.listPlantio = RegraAtendimento.atendimento.listPlantio.OrderBy(s => s.idPlantio).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return Tuple.Create(false, ex.Message);
            }
            return Tuple.Create(true, (string)null);
        }

        /// <summary>
        /// Looks a planting up in the repository or, with emMemoria, in the current attendance
        /// list. Returns (item, found, message): a miss gives (null, false, "Registro não
        /// encontrado") and an exception gives (null, false, exception message).
        /// </summary>
        public static Tuple<com.pelnedex.crm.domain.plantio.Plantio, bool, string> FindPlantio(long idPlantio, bool emMemoria = false)
        {
            string erroRegistroNaoEncontrado = "Registro não encontrado";
            com.pelnedex.crm.domain.plantio.Plantio itemPlantio = null;
            try
            {
                if (!emMemoria)
                {
                    itemPlantio = plantioRep.findPlantio(idPlantio);
                }
                else
                {
                    // With no list yet, the in-memory lookup is a miss rather than an error.
                    if (RegraAtendimento.atendimento.listPlantio != null)
                        itemPlantio = RegraAtendimento.atendimento.listPlantio.Where(s => s.idPlantio == idPlantio).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método FindPlantio");
                return Tuple.Create(itemPlantio, false, ex.Message);
            }
            return Tuple.Create(itemPlantio, itemPlantio != null ? true : false, itemPlantio != null ? null : erroRegistroNaoEncontrado);
        }

        /// <summary>
        /// Deletes a planting only when the attendance list exists; with no list the repository is
        /// not called and the result is (false, "Registro não encontrado").
        /// </summary>
        public static Tuple<bool, string> Excluir(long idPlantio)
        {
            string erroRegistroNaoEncontrado = "Registro não encontrado";
            var mensagemRetorno = false;

            try
            {
                if (RegraAtendimento.atendimento.listPlantio != null)
                {
                    var plantio = RegraAtendimento.atendimento.listPlantio.Where(s => s.idPlantio == idPlantio).FirstOrDefault();

                    mensagemRetorno = (plantio != null);
                    if (mensagemRetorno)
                    {
                        // The in-memory copy stays in the list, flagged excluido.
                        plantio.excluido = true;
                    }
                    // The result comes from deletePlantio alone, overwriting the list check, so a
                    // planting missing from the list is still deleted from the repository.
                    mensagemRetorno = plantioRep.deletePlantio(idPlantio);
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return Tuple.Create(false, ex.Message);
            }
            return Tuple.Create(mensagemRetorno, mensagemRetorno == true ? null : erroRegistroNaoEncontrado);
        }

        /// <summary>
        /// Computes expected production as area times expected productivity, formatted by ToKG;
        /// e.g. area "10" and productivity "3" give ToKG of 30. Returns null if either text is null
        /// or empty. Both texts must parse, since .Value throws when ToDecimal yields no value.
        /// </summary>
        public static string AtualizaProducao(string areaPlantioTxt, string produtividadePrevistaTxt)
        {
            if (!String.IsNullOrEmpty(areaPlantioTxt) && !String.IsNullOrEmpty(produtividadePrevistaTxt))
            {
                decimal area = areaPlantioTxt.ToDecimal().Value;
                return ((produtividadePrevistaTxt.ToDecimal().Value * area).ToKG());
            }
            return null;
        }

        /// <summary>
        /// Returns the package price as currency text and its productivity as ToKG text, only when
        /// a safra and a technology level are chosen, the package found for them is the one linked
        /// to the current partner from MobileContext, and its tipo is "POT"; every other case
        /// returns null for the whole tuple.
        /// </summary>
        public static Tuple<string, string> AtualizaPacotes(Safra safraSelecionado, NivelTecnologico nivelTecnologicoSelecionado)
        {
            Tuple<string, string> retorno = null;

            if (safraSelecionado != null)
            {
                long? idNivelTec = null;

                if (nivelTecnologicoSelecionado != null)
                {
                    idNivelTec = nivelTecnologicoSelecionado.idNivelTecnologico;
                }

                // idNivelTec stays null when no level is chosen; the lookup is still made but its
                // result is then not used.
                Pacote pacote = safraRep.GetPacotePorSafra(safraSelecionado.idSafra, idNivelTec);

                //SE PACOTE FOR POR PARCEIRO ATUALIZA O PREÇO CONFORME PARCEIRO
                if (idNivelTec != null && pacote != null)
                {
                    var idPacoteParc = safraRep.findPacoteDoNivelTec(safraSelecionado.idSafra, (long)idNivelTec, MobileContext.Instance.getIdParceiro());

                    if (idPacoteParc != null)
                    {
                        if (pacote.idPacote == idPacoteParc && pacote.tipo == "POT")
                        {
                            var numberFormatter = DCConfiguracoesMonetarias.GetNumberFormatter();
                            // Either element is null when the package has no valor or no
                            // produtividade.
                            retorno = Tuple.Create(pacote.valor != null ? String.Format(numberFormatter, "{0:C}", pacote.valor) : null, pacote.produtividade.HasValue ? (pacote.produtividade.Value).ToKG() : null);
                        }
                    }
                }
            }

            return retorno;
        }

        /// <summary>
        /// Returns the producer's free cultivable area: total cultivable area minus what plantings
        /// in the chosen safra use, or the whole total when no safra is given.
        /// </summary>
        public static decimal InformaAreaCultivavelDoProdutor(VinculoImobiliario propriedadeSelecionado, Safra safraSelecionado, long idParceiro, long? idPlantio)
        {
            decimal areaLivre;

            if(safraSelecionado != null)
            {
                areaLivre = propriedadeRep.findAreaCultivavelDoProdutor(idParceiro) - plantioRep.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, safraSelecionado.idSafra, idParceiro, idPlantio);
            }
            else
            {
                areaLivre = propriedadeRep.findAreaCultivavelDoProdutor(idParceiro);
            }

            // With a property and safra chosen, the property's own free area caps the result; e.g.
            // producer 100 minus 60 used gives 40, property 30 minus 20 gives 10, so 10 is
            // returned. No floor is applied, so the result is negative when use exceeds the total.
            if (propriedadeSelecionado != null && safraSelecionado != null)
            {
                var areaTotal = propriedadeRep.findAreaCultivavelDaPropriedade(idParceiro, propriedadeSelecionado.idPropriedade);
                var areaUtilizada = plantioRep.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, safraSelecionado.idSafra, idParceiro, idPlantio, propriedadeSelecionado.idPropriedade);
                var areaLivreDriver = areaTotal - areaUtilizada;
                areaLivre = areaLivreDriver < areaLivre ? areaLivreDriver: areaLivre;
            }
            return areaLivre;
        }

        /// <summary>
        /// Formats with ToMetros the input-plan area for the safra and partner, narrowed to the
        /// chosen link when one is given; returns null when no safra is chosen or the repository
        /// has no area.
        /// </summary>
        public static string AtualizaAreaPlano(Safra safraSelecionado, VinculoImobiliario propriedadeSelecionado, long idParceiro)
        {
            decimal? areaPlano = null;

            if (safraSelecionado != null)
            {
                areaPlano = safraRep.findAreaPlanoInsumos(safraSelecionado.idSafra, idParceiro, propriedadeSelecionado?.idVinculoImobiliario);
            }

            if (!areaPlano.HasValue)
            {
                return null;
            }
            else
            {
                return areaPlano.Value.ToMetros();
            }
        }

        /// <summary>
        /// Suggests the free area for a planting from the cultivable area text, the typed planting
        /// area and repository totals. With neither plan nor plot chosen it works from cultivable
        /// and used area; with a plot chosen it works from the plot's area; with only a plan chosen
        /// it returns 0.
        /// </summary>
        public static decimal PreencheAreaPlantio(PlanoPlantio planoPlantioSelecionado, VinculoImobiliario propriedadeSelecionado, Safra safraSelecionado, long idParceiro, long? idPlantio, string areaCultivavelTxt, string areaPlantioTxt, TalhaoFisico talhaoFisicoSelecionado)
        {
            decimal areaLivre = 0;
            // Text that yields no value counts as 0 here and below, through GetValueOrDefault.
            decimal areaAtualizada = areaCultivavelTxt.ToDecimal().GetValueOrDefault();
            decimal areaUtilizada = 0;

            if (planoPlantioSelecionado == null && talhaoFisicoSelecionado == null)
            {
                if (propriedadeSelecionado == null)
                {
                    if (safraSelecionado != null)
                    {
                        areaUtilizada = plantioRep.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, safraSelecionado.idSafra, idParceiro, idPlantio);
                    }

                    // Example: cultivable 100, typed 20, used 50 give a total of 70 and free area
                    // 30; when the total reaches the cultivable area, free area is 0.
                    var areaUtilizadaTotal = areaPlantioTxt.ToDecimal().GetValueOrDefault() + areaUtilizada;
                    if (areaAtualizada > areaUtilizadaTotal)
                    {
                        areaLivre = areaAtualizada - areaUtilizadaTotal;
                    }
                    else
                    {
                        areaLivre = 0;
                    }
                }
                else
                {
                    if (safraSelecionado != null)
                    {
                        areaUtilizada = plantioRep.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, safraSelecionado.idSafra, idParceiro, idPlantio, propriedadeSelecionado.idPropriedade);
                    }

                    var areaUtilizadaTotal = areaPlantioTxt.ToDecimal().GetValueOrDefault() + areaUtilizada;

                    // Here the ceiling is the property's cultivable area from the repository;
                    // areaCultivavelTxt only enters the comparison below. If this area does not
                    // exceed the total, the result stays 0.
                    var areaCultivavel = propriedadeRep.findAreaCultivavelDoProdutor(idParceiro, propriedadeSelecionado.idPropriedade);

                    if (areaCultivavel > areaUtilizadaTotal)
                    {
                        areaUtilizada = 0;

                        if (safraSelecionado != null)
                        {
                            if (propriedadeSelecionado != null)
                            {
                                areaUtilizada = plantioRep.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, safraSelecionado.idSafra, idParceiro, idPlantio, propriedadeSelecionado.idPropriedade);
                            }
                            else
                            {
                                areaUtilizada = plantioRep.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, safraSelecionado.idSafra, idParceiro, idPlantio);
                            }
                        }

                        var areaUtilizadaTotalReal = areaPlantioTxt.ToDecimal().GetValueOrDefault() + areaUtilizada;

                        var areaLivreTotal = areaCultivavel - areaUtilizadaTotal;

                        // Example: property 80, typed 10, used 30 give total 40 and areaLivreTotal
                        // 40; with areaCultivavelTxt 100, 40 + 40 = 80 < 100 holds and 40 is
                        // returned. If the repeated lookup returns the same used area, this test
                        // reduces to whether the property's area is below areaCultivavelTxt.
                        if (areaLivreTotal + areaUtilizadaTotalReal < areaAtualizada)
                        {
                            areaLivre = areaLivreTotal;
                        }
                        else if (areaUtilizadaTotalReal < areaCultivavel)
                        {
                            areaLivre = areaCultivavel - areaUtilizadaTotalReal;
                        }
                        else
                        {
                            areaLivre = 0;
                        }
                    }
                }
            }
            else
            {
                // This branch dereferences safraSelecionado and propriedadeSelecionado, so both
                // must be set when a plot is chosen; any NullReferenceException escapes, as this
                // method has no catch.
                if (talhaoFisicoSelecionado != null)
                {
                    decimal areaUsadaPropriedade = 0;
                    decimal areaPlantada = 0;
                    decimal areaHectarTalhao = 0;

                    PlantioColheitaRepository.Instance.GetAreaTotalVinculadaPorAreaTalhao(idParceiro, safraSelecionado.idSafra, propriedadeSelecionado.idPropriedade, talhaoFisicoSelecionado.IDTalhaoFisico);
                    
                    // Area already used on this plot in the safra; it is subtracted both from the
                    // partner's cultivable area and from the plot's own area.
                    areaUsadaPropriedade = PlantioColheitaRepository.Instance.GetAreaTotalUtilizadaPorAreaTalhao(idParceiro, safraSelecionado.idSafra, TipoPlantioColheita.Plantio, talhaoFisicoSelecionado.IDTalhaoFisico);
                    var areaCultivavel = PlantioColheitaRepository.Instance.GetAreaCultivavelPorParceiro(idParceiro);
                    
                    var areaCultivavelDisponivel = areaCultivavel - areaUsadaPropriedade;
                    var talhoes = PlantioColheitaRepository.Instance.GetTalhoesPorParceiro(idParceiro, safraSelecionado.idSafra, propriedadeSelecionado.idPropriedade); 
                    if (talhoes.Count > 0)
                    {
                        // A plot missing from the partner's list for this safra and property
                        // counts as area 0.
                        var talhaoFisico = talhoes.Where(s => s.IDTalhaoFisico == talhaoFisicoSelecionado.IDTalhaoFisico).FirstOrDefault();

                        areaHectarTalhao = talhaoFisico != null ? talhaoFisico.AreaTalhaoFisico : 0;
                    }

                    areaPlantada = areaHectarTalhao;

                    areaPlantada = areaPlantada - areaUsadaPropriedade;

                    // Use beyond the plot's area floors the plot's free area at 0 instead of going
                    // negative.
                    if (areaPlantada < 0)
                        areaPlantada = 0;

                    // Caps the plot's free area by the partner's free area unless the property id
                    // is -1; e.g. plot 50 with 20 used gives 30, and partner cultivable 40 leaves
                    // 20 available, so 20 is returned.
                    if (propriedadeSelecionado != null && propriedadeSelecionado.idPropriedade != -1)
                    {
                        areaHectarTalhao = areaCultivavelDisponivel > areaHectarTalhao ? areaHectarTalhao: areaCultivavelDisponivel;
                        areaPlantada = areaCultivavelDisponivel > areaPlantada ? areaPlantada : areaCultivavelDisponivel;
                    }

                    areaLivre = areaPlantada;
                }
            }
            return areaLivre;
        }

        /// <summary>
        /// Checks a typed planting area against the cultivable area text and the area already
        /// planted; returns a message for the first failed rule, or an empty string when both pass.
        /// </summary>
        public static string ValidaAreaPlantio(PlanoPlantio planoCultivoSelecionado, Safra safraSelecionado, Propriedade propriedadeSelecionado, string areaPlantioTxt, string areaCultivaveltxt, long? idPlantio, long idParceiro)
        {
            var plantioRep = new PlantioColheitaRepository();
            // Planted area is narrowed by the first five characters of the safra description, the
            // partner, and optionally the property and the plan's plot; safraSelecionado must not
            // be null and its description needs at least five characters or Substring throws.
            decimal areaTotalPlantada = plantioRep.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, null, safraSelecionado.descricao.Substring(0, 5), idParceiro, propriedadeSelecionado?.idPropriedade, planoCultivoSelecionado?.idTalhao);

            // When editing, the planting's own stored area is subtracted so it is not counted
            // twice alongside its new typed value.
            if (idPlantio != null)
                areaTotalPlantada -= plantioRep.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, null, safraSelecionado.descricao.Substring(0, 5), idParceiro, propriedadeSelecionado?.idPropriedade, planoCultivoSelecionado?.idTalhao, idPlantio);

            decimal areaCultivavel = areaCultivaveltxt.ToDecimal().GetValueOrDefault();
            decimal areaEmHectar = areaPlantioTxt.ToDecimal().GetValueOrDefault();

            // Example: cultivable 100, planted 70, typed 40: 110 exceeds 100, so the message shows
            // 40 and a remaining 30. The size test runs first, so a zero or negative area that
            // fits gets the second message, and unparseable text counts as 0.
            if (areaCultivavel < areaTotalPlantada + areaEmHectar)
            {
                return string.Format("A área plantada: {0} não pode ser maior que a área cultivável restante: {1}", areaEmHectar.ToMetros(), (areaCultivavel - areaTotalPlantada).ToMetros());
            }
            else if (areaEmHectar <= 0)
            {
                return string.Format("A área plantada: {0} deve ser maior que 0 (zero)", areaEmHectar.ToMetros());
            }

            // An empty string signals that the area is valid.
            return "";
        }
    }
}
