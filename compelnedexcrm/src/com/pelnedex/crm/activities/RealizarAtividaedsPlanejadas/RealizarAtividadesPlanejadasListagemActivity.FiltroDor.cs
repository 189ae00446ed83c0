/*
 * Builds the list of distinct Dor entities that have an activity planned in a chosen month, for
 * use as filter choices. The month decides which of twelve per-month activity IDs must be set on
 * each planning row. Matching rows are collapsed to one per IDDor, and their Dor entities are
 * returned sorted by description. The method is static and reads only its argument, so it shares
 * no state with the activity instance.
 */
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.RealizarAtividaedsPlanejadas
{
    public partial class RealizarAtividadesPlanejadasListagemActivity : global::com.pelnedex.crm.activities.CRMActivity
    {
        /// <summary>
        /// Reads filtros.Mes and filtros.PlanejamentoDeAtividades. Mes must have a value, because
        /// .Value on an empty nullable throws InvalidOperationException before any filtering
        /// happens.
        /// </summary>
        private static List<Dor> DorParaFiltro(CRM.Entidades.container.POMarketing.ContainerPOMarketingPlanejamentoFiltros filtros)
        {
            // Starts empty, so a month value that no case below matches returns an empty list
            // rather than null. An empty planning collection also yields an empty list.
            List<Dor> dorsDescritivas = new List<Dor>();

            // The cases differ only in the column they test: month N (Janeiro = 1 through Dezembro
            // = 12) keeps rows whose IDAtividadeMesN has a value. Any change to the query pipeline
            // must be repeated in all twelve cases.
            switch (filtros.Mes.Value)
            {
                case CRM.Entidades.enums.Meses.Janeiro:
                    // Worked example for Janeiro: rows A (IDDor 5), B (IDDor 5) and C (IDDor 7)
                    // have IDAtividadeMes1 set, and row D (IDDor 9) does not. D is dropped, A and
                    // B group under key 5 and A is kept as the first in source order, so the
                    // result holds the Dor entities of A and C ordered by Descricao.
                    dorsDescritivas = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes1.HasValue)
                        .GroupBy(x => x.IDDor)
                        .Select(x => x.First())
                        .Select(x => x.DorEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case CRM.Entidades.enums.Meses.Fevereiro:
                    // Rows are deduplicated by the IDDor key, not by the DorEntidade object. Two
                    // rows with the same IDDor contribute one entity even if their DorEntidade
                    // values differ, and the one from the earliest row wins.
                    dorsDescritivas = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes2.HasValue)
                        .GroupBy(x => x.IDDor)
                        .Select(x => x.First())
                        .Select(x => x.DorEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case CRM.Entidades.enums.Meses.Marco:
                    dorsDescritivas = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes3.HasValue)
                        .GroupBy(x => x.IDDor)
                        .Select(x => x.First())
                        .Select(x => x.DorEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case CRM.Entidades.enums.Meses.Abril:
                    dorsDescritivas = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes4.HasValue)
                        .GroupBy(x => x.IDDor)
                        .Select(x => x.First())
                        .Select(x => x.DorEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case CRM.Entidades.enums.Meses.Maio:
                    dorsDescritivas = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes5.HasValue)
                        .GroupBy(x => x.IDDor)
                        .Select(x => x.First())
                        .Select(x => x.DorEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();

                    break;
                case CRM.Entidades.enums.Meses.Junho:
                    dorsDescritivas = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes6.HasValue)
                        .GroupBy(x => x.IDDor)
                        .Select(x => x.First())
                        .Select(x => x.DorEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case CRM.Entidades.enums.Meses.Julho:
                    dorsDescritivas = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes7.HasValue)
                        .GroupBy(x => x.IDDor)
                        .Select(x => x.First())
                        .Select(x => x.DorEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case CRM.Entidades.enums.Meses.Agosto:
                    dorsDescritivas = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes8.HasValue)
                        .GroupBy(x => x.IDDor)
                        .Select(x => x.First())
                        .Select(x => x.DorEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case CRM.Entidades.enums.Meses.Setembro:
                    dorsDescritivas = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes9.HasValue)
                        .GroupBy(x => x.IDDor)
                        .Select(x => x.First())
                        .Select(x => x.DorEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case CRM.Entidades.enums.Meses.Outubro:
                    dorsDescritivas = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes10.HasValue)
                        .GroupBy(x => x.IDDor)
                        .Select(x => x.First())
                        .Select(x => x.DorEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case CRM.Entidades.enums.Meses.Novembro:
                    dorsDescritivas = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes11.HasValue)
                        .GroupBy(x => x.IDDor)
                        .Select(x => x.First())
                        .Select(x => x.DorEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
                case CRM.Entidades.enums.Meses.Dezembro:
                    // OrderBy is a stable sort, so Dor entities with equal Descricao keep the
                    // order of their first planning rows.
                    dorsDescritivas = filtros.PlanejamentoDeAtividades
                        .Where(x => x.IDAtividadeMes12.HasValue)
                        .GroupBy(x => x.IDDor)
                        .Select(x => x.First())
                        .Select(x => x.DorEntidade)
                        .OrderBy(x => x.Descricao)
                        .ToList();
                    break;
            }

            // ToList has already run the query, so later changes to PlanejamentoDeAtividades do
            // not alter which entities the returned list holds.
            return dorsDescritivas;
        }
    }
}
