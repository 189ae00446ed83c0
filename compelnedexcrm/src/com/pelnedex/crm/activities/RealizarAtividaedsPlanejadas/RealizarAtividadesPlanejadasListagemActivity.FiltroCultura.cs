/*
 * Builds the list of cultures offered as a filter on the planned-activities listing screen. It
 * keeps only the planning entries that have an activity set for the chosen month, keeps one entry
 * per culture, and returns the cultures sorted by description. The month selects which of the
 * twelve per-month activity ID fields is tested, so month N reads IDAtividadeMesN.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters;
using CRM.Entidades.container.POMarketing;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using Refractored.Controls;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.RealizarAtividaedsPlanejadas
{
    public partial class RealizarAtividadesPlanejadasListagemActivity : CRMActivity
    {
        /// <summary>
        /// Reads filtros.Mes and filtros.PlanejamentoDeAtividades and changes neither. It returns a
        /// new list built from the cultures of the matching entries.
        /// </summary>
        private static List<Cultura> CulturaParaFiltro(ContainerPOMarketingPlanejamentoFiltros filtros)
        {
            // Starts as an empty list, so a Mes value that matches none of the twelve cases
            // returns an empty list rather than null.
            List<Cultura> lista = new List<Cultura>();

            // Reading Value on a nullable month with no value throws InvalidOperationException, so
            // the caller must set Mes before calling.
            switch (filtros.Mes.Value)
            {
                case Meses.Janeiro:
                    // GroupBy on IDCultura followed by First keeps one entry per culture: the
                    // earliest in source order among those that passed the Where. For example,
                    // entries A (culture 1, month 1 set), B (culture 1, month 1 set) and C
                    // (culture 2, month 1 null) give one group for culture 1 when January is
                    // chosen. Its CulturaEntidade comes from A. C is dropped before grouping, so
                    // culture 2 does not appear. OrderBy is stable, so cultures with equal
                    // Descricao keep their grouping order.
                    lista = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes1 != null)
                        .GroupBy(x => x.IDCultura)
                        .Select(x => x.First())
                        .Select(x => x.CulturaEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                // Every month case runs the same query and differs only in the field it tests. A
                // change to the grouping or ordering has to be repeated in all twelve cases.
                case Meses.Fevereiro:
                    lista = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes2 != null)
                        .GroupBy(x => x.IDCultura)
                        .Select(x => x.First())
                        .Select(x => x.CulturaEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case Meses.Março:
                    lista = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes3 != null)
                        .GroupBy(x => x.IDCultura)
                        .Select(x => x.First())
                        .Select(x => x.CulturaEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case Meses.Abril:
                    lista = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes4 != null)
                        .GroupBy(x => x.IDCultura)
                        .Select(x => x.First())
                        .Select(x => x.CulturaEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case Meses.Maio:
                    lista = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes5 != null)
                        .GroupBy(x => x.IDCultura)
                        .Select(x => x.First())
                        .Select(x => x.CulturaEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case Meses.Junho:
                    lista = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes6 != null)
                        .GroupBy(x => x.IDCultura)
                        .Select(x => x.First())
                        .Select(x => x.CulturaEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case Meses.Julho:
                    lista = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes7 != null)
                        .GroupBy(x => x.IDCultura)
                        .Select(x => x.First())
                        .Select(x => x.CulturaEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case Meses.Agosto:
                    lista = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes8 != null)
                        .GroupBy(x => x.IDCultura)
                        .Select(x => x.First())
                        .Select(x => x.CulturaEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case Meses.Setembro:
                    lista = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes9 != null)
                        .GroupBy(x => x.IDCultura)
                        .Select(x => x.First())
                        .Select(x => x.CulturaEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case Meses.Outubro:
                    lista = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes10 != null)
                        .GroupBy(x => x.IDCultura)
                        .Select(x => x.First())
                        .Select(x => x.CulturaEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case Meses.Novembro:
                    lista = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes11 != null)
                        .GroupBy(x => x.IDCultura)
                        .Select(x => x.First())
                        .Select(x => x.CulturaEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case Meses.Dezembro:
                    // December tests IDAtividadeMes12, which completes the direct mapping from the
                    // month enum to the month-numbered fields.
                    lista = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes12 != null)
                        .GroupBy(x => x.IDCultura)
                        .Select(x => x.First())
                        .Select(x => x.CulturaEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
            }

            // Returns the built list, or the initial empty one when no case ran. With no matching
            // entries, the query gives an empty list as well.
            return lista;
        }
    }
}
