/*
 * Builds the month options for the planned-activities filter from a set of activity plans. A month
 * is offered only when at least one plan has an activity ID in that month's slot.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Views;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters;
using CRM.Entidades;
using CRM.Entidades.container.POMarketing;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras;
using CRMSync.Client;
using Xamarin.Essentials;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.RealizarAtividaedsPlanejadas
{
    public partial class RealizarAtividadesPlanejadasListagemActivity : CRMActivity
    {
        /// <summary>
        /// Expects non-null filtros and PlanejamentoDeAtividades, since Any is called on the list
        /// directly. Each of the twelve slots IDAtividadeMes1 to IDAtividadeMes12 maps by position
        /// to a month, from Janeiro to Dezembro.
        /// </summary>
        private static List<EntidadeGenerica> GeraListaDeMesesParaFiltros(ContainerPOMarketingPlanejamentoFiltros filtros)
        {
            var novaLista = new List<EntidadeGenerica>();
            // Each check scans the whole plan list separately, so a month is added at most once
            // however many plans use it. The months come out in calendar order, whatever order the
            // plans are in.
            if (filtros.PlanejamentoDeAtividades.Any(x => x.IDAtividadeMes1.HasValue))
            {
                novaLista.Add(Meses.Janeiro.GetEnum());
            }
            if (filtros.PlanejamentoDeAtividades.Any(x => x.IDAtividadeMes2.HasValue))
            {
                novaLista.Add(Meses.Fevereiro.GetEnum());
            }
            if (filtros.PlanejamentoDeAtividades.Any(x => x.IDAtividadeMes3.HasValue))
            {
                novaLista.Add(Meses.Marco.GetEnum());
            }
            if (filtros.PlanejamentoDeAtividades.Any(x => x.IDAtividadeMes4.HasValue))
            {
                novaLista.Add(Meses.Abril.GetEnum());
            }
            if (filtros.PlanejamentoDeAtividades.Any(x => x.IDAtividadeMes5.HasValue))
            {
                novaLista.Add(Meses.Maio.GetEnum());
            }
            if (filtros.PlanejamentoDeAtividades.Any(x => x.IDAtividadeMes6.HasValue))
            {
                novaLista.Add(Meses.Junho.GetEnum());
            }
            if (filtros.PlanejamentoDeAtividades.Any(x => x.IDAtividadeMes7.HasValue))
            {
                novaLista.Add(Meses.Julho.GetEnum());
            }
            if (filtros.PlanejamentoDeAtividades.Any(x => x.IDAtividadeMes8.HasValue))
            {
                novaLista.Add(Meses.Agosto.GetEnum());
            }
            if (filtros.PlanejamentoDeAtividades.Any(x => x.IDAtividadeMes9.HasValue))
            {
                novaLista.Add(Meses.Setembro.GetEnum());
            }
            if (filtros.PlanejamentoDeAtividades.Any(x => x.IDAtividadeMes10.HasValue))
            {
                novaLista.Add(Meses.Outubro.GetEnum());
            }
            if (filtros.PlanejamentoDeAtividades.Any(x => x.IDAtividadeMes11.HasValue))
            {
                novaLista.Add(Meses.Novembro.GetEnum());
            }
            if (filtros.PlanejamentoDeAtividades.Any(x => x.IDAtividadeMes12.HasValue))
            {
                novaLista.Add(Meses.Dezembro.GetEnum());
            }
            // For example, if one plan has only IDAtividadeMes3 and another only IDAtividadeMes1,
            // the result is [Janeiro, Marco]. An empty plan list, or plans with every slot null,
            // gives an empty list.
            return novaLista;
        }
    }
}
