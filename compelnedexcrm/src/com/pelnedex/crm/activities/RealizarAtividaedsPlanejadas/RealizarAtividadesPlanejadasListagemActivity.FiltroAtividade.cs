/*
 * Builds, for the month chosen in the filter container, a list of the distinct activities found in
 * the planning rows for that month, sorted by description. It is one part of a partial listing
 * activity and adds a single static helper that keeps no state and reads only its argument.
 */
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.activities;
using CRM.Entidades.container.POMarketing;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.RealizarAtividaedsPlanejadas
{
    public partial class RealizarAtividadesPlanejadasListagemActivity : CRMActivity
    {
        /// <summary>
        /// Each planning row carries twelve ID/entity pairs, numbered 1 to 12 in calendar order,
        /// and the month picks which pair is read. Rows with no ID for that month are dropped, and
        /// rows that share an ID collapse to the first one in source order.
        /// </summary>
        private static List<Servico> AtividadeParaFiltro(ContainerPOMarketingPlanejamentoFiltros filtros)
        {
            // This list is returned unchanged when the month matches none of the cases below, so
            // the caller gets an empty list rather than null.
            List<Servico> atividades = new List<Servico>();
            switch (filtros.Mes.Value)
            {
                case Meses.Janeiro:
                    // Distinctness is by ID, not by entity. Rows with IDAtividadeMes1 values of 7,
                    // 7 and 9 form two groups; the first row of the 7 group and the lone 9 row
                    // supply their AtividadeMes1Entidade. OrderBy then sorts those two by
                    // Descricao and keeps source order for equal descriptions, since LINQ OrderBy
                    // is stable.
                    atividades = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes1 != null).GroupBy(x => x.IDAtividadeMes1).Select(x => x.First()).Select(x => x.AtividadeMes1Entidade).OrderBy(x => x.Descricao).ToList();
                    break;
                case Meses.Fevereiro:
                    // This is the same pipeline as January but reads the second pair; each later
                    // case moves the suffix up by one.
                    atividades = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes2 != null).GroupBy(x => x.IDAtividadeMes2).Select(x => x.First()).Select(x => x.AtividadeMes2Entidade).OrderBy(x => x.Descricao).ToList();
                    break;
                case Meses.Marco:
                    atividades = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes3 != null).GroupBy(x => x.IDAtividadeMes3).Select(x => x.First()).Select(x => x.AtividadeMes3Entidade).OrderBy(x => x.Descricao).ToList();
                    break;
                case Meses.Abril:
                    atividades = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes4 != null).GroupBy(x => x.IDAtividadeMes4).Select(x => x.First()).Select(x => x.AtividadeMes4Entidade).OrderBy(x => x.Descricao).ToList();
                    break;
                case Meses.Maio:
                    atividades = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes5 != null).GroupBy(x => x.IDAtividadeMes5).Select(x => x.First()).Select(x => x.AtividadeMes5Entidade).OrderBy(x => x.Descricao).ToList();
                    break;
                case Meses.Junho:
                    atividades = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes6 != null).GroupBy(x => x.IDAtividadeMes6).Select(x => x.First()).Select(x => x.AtividadeMes6Entidade).OrderBy(x => x.Descricao).ToList();
                    break;
                case Meses.Julho:
                    atividades = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes7 != null).GroupBy(x => x.IDAtividadeMes7).Select(x => x.First()).Select(x => x.AtividadeMes7Entidade).OrderBy(x => x.Descricao).ToList();
                    break;
                case Meses.Agosto:
                    atividades = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes8 != null).GroupBy(x => x.IDAtividadeMes8).Select(x => x.First()).Select(x => x.AtividadeMes8Entidade).OrderBy(x => x.Descricao).ToList();
                    break;
                case Meses.Setembro:
                    atividades = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes9 != null).GroupBy(x => x.IDAtividadeMes9).Select(x => x.First()).Select(x => x.AtividadeMes9Entidade).OrderBy(x => x.Descricao).ToList();
                    break;
                case Meses.Outubro:
                    atividades = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes10 != null).GroupBy(x => x.IDAtividadeMes10).Select(x => x.First()).Select(x => x.AtividadeMes10Entidade).OrderBy(x => x.Descricao).ToList();
                    break;
                case Meses.Novembro:
                    atividades = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes11 != null).GroupBy(x => x.IDAtividadeMes11).Select(x => x.First()).Select(x => x.AtividadeMes11Entidade).OrderBy(x => x.Descricao).ToList();
                    break;
                case Meses.Dezembro:
                    atividades = filtros.PlanejamentoDeAtividades.Where(x => x.IDAtividadeMes12 != null).GroupBy(x => x.IDAtividadeMes12).Select(x => x.First()).Select(x => x.AtividadeMes12Entidade).OrderBy(x => x.Descricao).ToList();
                    break;
            }
            // An empty PlanejamentoDeAtividades also ends here with an empty list.
            return atividades;
        }

    }
}
