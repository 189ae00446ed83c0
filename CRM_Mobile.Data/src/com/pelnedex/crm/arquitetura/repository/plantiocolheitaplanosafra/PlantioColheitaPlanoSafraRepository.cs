/*
 * Gathers the area figures and plan details that seed an input plan for a partner, harvest,
 * property, land link and plot; in most checks, -1 in an ID argument turns that filter off.
 * findVariaveisParaPlanoInsumo combines totals from findDadosPlanoSafraPropriedade, planting
 * plans, the property's cultivable area and the area already used, then caps the available area by
 * the free area. Planting and input plan lists are cached on RegraAtendimento.atendimento and
 * loaded from their repositories only when missing, so calls after the first read that shared
 * state. Other repositories are reached through their Instance singletons, except one plot lookup
 * that builds a new PlantioColheitaRepository.
 */
using com.pelnedex.crm.domain.plantiocolheita;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.domain.planoplantio;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.contracts.plantiocolheitaplanosafra;

namespace com.pelnedex.crm.arquitetura.repository.plantiocolheitaplanosafra
{
    public class PlantioColheitaPlanoSafraRepository : Repository,IPlantioColheitaPlanoSafraRepository
    {
        private static PlantioColheitaPlanoSafraRepository _Instance;

        public static PlantioColheitaPlanoSafraRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PlantioColheitaPlanoSafraRepository();
                }
                return _Instance;
            }
        }


        public domain.variaveisparaplanoinsumo.VariaveisParaPlanoInsumo findVariaveisParaPlanoInsumo(TipoPlantioColheita Tipo, long IDParceiro, long IDSafra, long IDPropriedade, long IDVinculoImobiliario, long IDTalhao)
        {
            // Passing null for the technology level keeps every level, so planoSafra sums all
            // matching input plans; it is null when none match.
            PlantioColheitaPlanoSafraRepository.DadoPlanoSafra planoSafra = this.findDadosPlanoSafraPropriedade(IDParceiro, IDSafra, IDVinculoImobiliario, null);

            // safra may be null, and its description is read further down only when it is not.
            com.pelnedex.crm.domain.safra.Safra safra = global::com.pelnedex.crm.arquitetura.repository.safra.SafraRepository.Instance.GetPorID(IDSafra);

            decimal? areaPlano = 0M;
            decimal areaCultivavel = 0M;

            // With a plot (IDTalhao other than -1), the cultivable area comes from planting plans.
            // Without one, it comes from the input plan totals and also serves as the plan area.
            if (IDTalhao != -1)
            {
                // The shared planting-plan list is loaded for IDParceiro only while it is null,
                // and it is reused as it is on later calls.
                if (global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento.listPlanoPlantio == null)
                {
                    global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento.listPlanoPlantio
                        = global::com.pelnedex.crm.arquitetura.repository.planoplantio.PlanoPlantioRepository.Instance.findPlanoPlantio(IDParceiro);
                }
                // An IDSafra of -1 makes the harvest test compare pc.idSafra with itself, so any
                // harvest passes. An IDVinculoImobiliario of -1 likewise lets every land link
                // through. Deleted plans are always dropped.
                var lstPlanoPlantio = global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento.listPlanoPlantio.Where(pc =>
                    !pc.excluido
                    && pc.idSafra == (IDSafra != -1 ? IDSafra : pc.idSafra)
                    && (
                        IDVinculoImobiliario != -1 ? pc.idVinculoImobiliario == IDVinculoImobiliario : true
                        )
                ).ToList();

                if (lstPlanoPlantio.Count > 0)
                {
                    areaCultivavel = lstPlanoPlantio.Sum(p => p.area);
                }
                else
                {
                    // When no planting plans remain after filtering, the input plan total is used
                    // instead, or 0 when there is none.
                    areaCultivavel = planoSafra == null ? 0 : planoSafra.area;
                }
            }
            else
            {
                areaCultivavel = planoSafra == null ? 0 : planoSafra.area;
                areaPlano = areaCultivavel;
            }

            // Free area is the property's cultivable area minus the area already used in this
            // harvest, with the harvest identified by the first five characters of its
            // description. That description must have at least five characters or Substring
            // throws, and an empty string is passed when the harvest was not found.
            decimal areaLivre = global::com.pelnedex.crm.arquitetura.repository.propriedade.PropriedadeRepository.Instance.findAreaCultivavelDaPropriedade(IDParceiro, IDPropriedade)
                        - global::com.pelnedex.crm.arquitetura.repository.plantiocolheita.PlantioColheitaRepository.Instance.findAreaCultivavelUtilizada(Tipo, null, safra == null ? "" : safra.descricao.Substring(0, 5), IDParceiro, IDPropriedade, null, null, null);

            if (IDPropriedade != -1)
            {
                decimal areaPropFilho = global::com.pelnedex.crm.arquitetura.repository.propriedade.PropriedadeRepository.Instance.findAreaCultivavelDaPropriedade(IDParceiro, -1);
                decimal areaPropFilhoUltilizada = global::com.pelnedex.crm.arquitetura.repository.plantiocolheita.PlantioColheitaRepository.Instance.findAreaCultivavelUtilizada(Tipo, null, safra == null ? "" : safra.descricao.Substring(0, 5), IDParceiro);
                // For a specific property, the free area is capped by the partner-wide free area,
                // taken from the same lookups with property -1. Example: the property has 100
                // free, and the partner has 120 cultivable with 50 used, so areaLivre drops to 70.
                if (areaLivre > (areaPropFilho - areaPropFilhoUltilizada))
                {
                    areaLivre = areaPropFilho - areaPropFilhoUltilizada;
                }
            }

            // Used area can exceed cultivable area, so a negative result is clamped to 0.
            if (areaLivre < 0)
                areaLivre = 0;

            // The cultivable area is never allowed to exceed the free area, and a zero area falls
            // back to the whole free area. For example, areaCultivavel 0 with areaLivre 40 gives
            // 40, and 90 with 40 also gives 40.
            if (areaCultivavel > areaLivre)
            {
                areaCultivavel = areaLivre;
            }
            else if (areaCultivavel == 0)
            {
                areaCultivavel = areaLivre;
            }

            if (IDTalhao != -1)
            {
                // With a plot, the plan area is replaced by that plot's plan area, overriding the
                // initial 0M.
                areaPlano = new global::com.pelnedex.crm.arquitetura.repository.plantiocolheita.PlantioColheitaRepository().GetAreaPlanoPorIDTalhao(IDTalhao);
            }

            // The free area is returned as areaCultivavel and the capped area as areaDisponivel,
            // and Convert.ToDecimal turns a null areaPlano into 0. The technology level, purchase
            // potential and expected productivity are filled only when exactly one input plan
            // matched; with none or several, they are null or empty.
            domain.variaveisparaplanoinsumo.VariaveisParaPlanoInsumo res = new domain.variaveisparaplanoinsumo.VariaveisParaPlanoInsumo()
            {
                areaCultivavel = areaLivre,
                areaDisponivel = areaCultivavel,
                areaPlano = Convert.ToDecimal(areaPlano),
                idNivelTecnologico = planoSafra == null || planoSafra.quantidade > 1 ? null : (long?)planoSafra.idNivelTecnologico,
                nivelTecnologico = planoSafra == null || planoSafra.quantidade > 1 ? string.Empty : planoSafra.nivelTecnologico,
                potencialDeCompra = planoSafra == null || planoSafra.quantidade > 1 ? null : (decimal?)planoSafra.potencialDeCompra,
                produtividadePrevista = planoSafra == null || planoSafra.quantidade > 1 ? null : (decimal?)planoSafra.produtividadePrevista
            };

            return res;
        }

        public DadoPlanoSafra findDadosPlanoSafraPropriedade(long IDParceiro, long IDSafra, long IDVinculoImobiliario, long? IDNivelTecnologico = null)
        {
            // The shared input-plan list is reloaded for all harvests (-1) of this partner when it
            // is null or empty.
            if (global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento.listPlanoDeInsumo == null || global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento.listPlanoDeInsumo.Count == 0)
            {
                global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento.listPlanoDeInsumo = global::com.pelnedex.crm.arquitetura.repository.planodeinsumo.PlanoDeInsumoRepository.Instance.findPlanoDeInsumoDoParceiro(-1, IDParceiro);
            }

            // The partner must always match exactly. An IDSafra or IDVinculoImobiliario of -1, or
            // a null IDNivelTecnologico, disables that test.
            var lstFilter = global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento.listPlanoDeInsumo.Where(pc =>
                   !pc.excluido
                   && (IDSafra != -1 ? pc.idSafra == IDSafra : true)
                   && pc.idParceiro == IDParceiro
                   && (IDVinculoImobiliario != -1 ? pc.idVinculoImobiliario == IDVinculoImobiliario : true)
                   && (IDNivelTecnologico != null ? pc.idNivelTecnologico == IDNivelTecnologico : true)
               ).ToList();

            if (lstFilter.Count > 0)
            {
                // The level fields come from the first match only, while purchase potential,
                // productivity and area are summed over all matches. Sum skips null values, and
                // quantidade records how many plans were combined.
                return new DadoPlanoSafra()
                {
                    idNivelTecnologico = lstFilter[0].idNivelTecnologico.GetValueOrDefault(),
                    nivelTecnologico = lstFilter[0].nivelTec_descricao,
                    potencialDeCompra = lstFilter.Sum(pi => pi.potencialDeCompra).GetValueOrDefault(),
                    produtividadePrevista = lstFilter.Sum(pi => pi.produtividadePrevista).GetValueOrDefault(),
                    area = lstFilter.Sum(pi => pi.area),
                    quantidade = lstFilter.Count()
                };
            }

            // null signals that no non-deleted input plan matched.
            return null;
        }

        private decimal findAreaParaPlanoPropriedade(long IDParceiro, long IDSafra, long IDVinculoImobiliario)
        {
            // Unlike findDadosPlanoSafraPropriedade, this reloads the cached list only when it is
            // null, so an empty list is kept.
            if (global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento.listPlanoDeInsumo == null)
            {
                global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento.listPlanoDeInsumo = global::com.pelnedex.crm.arquitetura.repository.planodeinsumo.PlanoDeInsumoRepository.Instance.findPlanoDeInsumoDoParceiro(-1, IDParceiro);
            }

            // Here an IDParceiro of -1 also disables the partner test; with no matches the sum is
            // 0.
            return global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento.listPlanoDeInsumo.Where(pi =>
                !pi.excluido
                && (IDSafra != -1 ? pi.idSafra == IDSafra : true)
                && (IDParceiro != -1 ? pi.idParceiro == IDParceiro : true)
                && (IDVinculoImobiliario != -1 ? pi.idVinculoImobiliario == IDVinculoImobiliario : true)
            ).Sum(c => c.area);
        }



        /// <summary>
        /// Totals for the input plans that match one partner, harvest, land link and optional
        /// level, built by findDadosPlanoSafraPropriedade.
        /// </summary>
        public class DadoPlanoSafra
        {
            public long idNivelTecnologico { get; set; }
            public string nivelTecnologico { get; set; }
            public decimal potencialDeCompra { get; set; }
            public decimal produtividadePrevista { get; set; }
            public decimal area { get; set; }
            /// <summary>
            /// Number of plans that were summed; findVariaveisParaPlanoInsumo drops the level and
            /// forecast fields when this is above 1.
            /// </summary>
            public int quantidade { get; set; }
        }




    }
}
