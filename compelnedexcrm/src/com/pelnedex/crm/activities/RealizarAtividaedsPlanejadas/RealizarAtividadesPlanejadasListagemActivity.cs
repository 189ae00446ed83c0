/*
 * Builds the list of partners that can be offered as a filter on the planned-activities listing,
 * based on the month chosen in the filter container. The static helper reads the planning rows
 * held by that container and keeps only rows with an activity set for the chosen month. It then
 * reduces those rows to one partner each and sorts them by name. It keeps no state and depends
 * only on its argument.
 */
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using CRM.Entidades.container.POMarketing;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using Refractored.Controls;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.RealizarAtividaedsPlanejadas
{
    public partial class RealizarAtividadesPlanejadasListagemActivity : CRMActivity
    {
        /// <summary>
        /// Months map to columns one to one: Janeiro reads IDAtividadeMes1, Fevereiro reads
        /// IDAtividadeMes2, and so on up to Dezembro with IDAtividadeMes12. Example for Marco: two
        /// rows for partner 7 that both have a March activity, plus one row for partner 3 with none
        /// in March, give a single entry for partner 7.
        /// </summary>
        private static List<Parceiro> ParceirosParaFiltro(ContainerPOMarketingPlanejamentoFiltros filtros)
        {
            // Starting with an empty list means a month value that no case handles returns an
            // empty list rather than null. An empty planning list also ends with no partners.
            var parceirosParaFiltro = new List<Parceiro>();
            // Mes is nullable, so the month must be set before this call; reading Value on an
            // unset month throws InvalidOperationException.
            switch (filtros.Mes.Value)
            {
                case Meses.Janeiro:
                    // Grouping on IDParceiro and taking First keeps the partner entity from the
                    // earliest matching row in source order, so a partner with several planned
                    // rows appears once. OrderBy then sorts by nome and is stable, so partners
                    // with equal names keep that source order.
                    parceirosParaFiltro = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes1 != null)
                        .GroupBy(x => x.IDParceiro).Select(x => x.First()).Select(x => x.ParceiroEntidade)
                        .OrderBy(x => x.nome).ToList();
                    break;
                case Meses.Fevereiro:
                    parceirosParaFiltro = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes2 != null)
                        .GroupBy(x => x.IDParceiro).Select(x => x.First()).Select(x => x.ParceiroEntidade)
                        .OrderBy(x => x.nome).ToList();
                    break;
                case Meses.Marco:
                    parceirosParaFiltro = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes3 != null)
                        .GroupBy(x => x.IDParceiro).Select(x => x.First()).Select(x => x.ParceiroEntidade)
                        .OrderBy(x => x.nome).ToList();

                    break;
                case Meses.Abril:
                    parceirosParaFiltro = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes4 != null)
                        .GroupBy(x => x.IDParceiro).Select(x => x.First()).Select(x => x.ParceiroEntidade)
                        .OrderBy(x => x.nome).ToList();
                    break;
                case Meses.Maio:
                    parceirosParaFiltro = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes5 != null)
                        .GroupBy(x => x.IDParceiro).Select(x => x.First()).Select(x => x.ParceiroEntidade)
                        .OrderBy(x => x.nome).ToList();
                    break;
                case Meses.Junho:
                    parceirosParaFiltro = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes6 != null)
                        .GroupBy(x => x.IDParceiro).Select(x => x.First()).Select(x => x.ParceiroEntidade)
                        .OrderBy(x => x.nome).ToList();
                    break;
                case Meses.Julho:
                    parceirosParaFiltro = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes7 != null)
                        .GroupBy(x => x.IDParceiro).Select(x => x.First()).Select(x => x.ParceiroEntidade)
                        .OrderBy(x => x.nome).ToList();
                    break;
                case Meses.Agosto:
                    parceirosParaFiltro = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes8 != null)
                        .GroupBy(x => x.IDParceiro).Select(x => x.First()).Select(x => x.ParceiroEntidade)
                        .OrderBy(x => x.nome).ToList();
                    break;
                case Meses.Setembro:
                    parceirosParaFiltro = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes9 != null)
                        .GroupBy(x => x.IDParceiro).Select(x => x.First()).Select(x => x.ParceiroEntidade)
                        .OrderBy(x => x.nome).ToList();
                    break;

                // The two-digit months follow the same filter, group and sort steps as the others,
                // each reading its own column.
                case Meses.Outubro:
                    parceirosParaFiltro = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes10 != null)
                        .GroupBy(x => x.IDParceiro).Select(x => x.First()).Select(x => x.ParceiroEntidade)
                        .OrderBy(x => x.nome).ToList();
                    break;

                case Meses.Novembro:
                    parceirosParaFiltro = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes11 != null)
                        .GroupBy(x => x.IDParceiro).Select(x => x.First()).Select(x => x.ParceiroEntidade)
                        .OrderBy(x => x.nome).ToList();
                    break;

                case Meses.Dezembro:
                    parceirosParaFiltro = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes12 != null)
                        .GroupBy(x => x.IDParceiro).Select(x => x.First()).Select(x => x.ParceiroEntidade)
                        .OrderBy(x => x.nome).ToList();
                    break;
            }

            // ToList creates a new list on each call, so the caller can add or remove items
            // without changing the planning rows it came from.
            return parceirosParaFiltro;
        }
    }
}
