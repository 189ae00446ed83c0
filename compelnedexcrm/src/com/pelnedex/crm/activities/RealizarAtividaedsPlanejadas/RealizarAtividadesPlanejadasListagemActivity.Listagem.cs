/*
 * Prepares and filters monthly activity plans for a list screen and opens a service screen for a
 * tapped entry. TratarListaDePlanejamentos keeps only plans that have an activity in the month
 * chosen in Filtros.Mes and copies that month's activity, quantity and completed count into the
 * shared "ParaMes" fields. It then narrows the list by the partner, culture, IDDor and activity
 * filters. Tapping a row sends that row's item as JSON to AtendimentoActivity. When that screen
 * returns, PreencherTela reloads the screen whatever the result was.
 */
using Android.App;
using Android.Widget;
using com.pelnedex.crm.activities;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.Entidades.container.POMarketing;
using System.Linq;
using com.pelnedex.crm.utils;
using Android.Content;
using Newtonsoft.Json;
using com.pelnedex.crm.activities.atendimento;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.RealizarAtividaedsPlanejadas
{
    public partial class RealizarAtividadesPlanejadasListagemActivity : CRMActivity
    {
        /// <summary>
        /// Month handling comes first because the later activity filter reads IDAtividadeParaMes,
        /// which only the month step sets. Filtros.Mes must hold a value, because reading .Value on
        /// an empty nullable throws. If the value matches none of the twelve cases, the list skips
        /// the month step, and the ParaMes fields keep whatever they held before.
        /// </summary>
        private List<POMarketingPlanejamentoDeAtividade> TratarListaDePlanejamentos(List<POMarketingPlanejamentoDeAtividade> listPlanejamentos)
        {
            // Each case reads the numbered fields of its own month, 1 for January through 12 for
            // December, and writes them into the same ParaMes fields so later code needs no month
            // logic.
            switch (Filtros.Mes.Value)
            {
                case CRM.Entidades.enums.Meses.Janeiro:
                    // Plans with no activity for the month are dropped first, which keeps the
                    // .Value read below from throwing on a null id.
                    listPlanejamentos = listPlanejamentos.Where(x => x.IDAtividadeMes1 != null).ToList();
                    listPlanejamentos.ForEach(x =>
                    {
                        x.IDAtividadeParaMes = x.IDAtividadeMes1.Value;
                        x.AtividadeParaMes = x.AtividadeMes1Entidade;
                        // A missing planned quantity becomes 0, not null.
                        x.QuantidadeParaMes = x.QuantidadeMes1.GetValueOrDefault();
                        // Counts the completed records for the chosen month whose activity matches
                        // the plan's activity for that month. For example, with three completed
                        // records where two are January records for activity 5 and one is for
                        // activity 7, a plan whose January activity is 5 gets 2. listRealizadas
                        // must not be null, or Where throws.
                        x.RealizadaParaMes = x.listRealizadas.Where(r => r.Mes == Filtros.Mes && r.IDAtividade == x.IDAtividadeMes1).Count();
                    });
                    break;
                case CRM.Entidades.enums.Meses.Fevereiro:
                    // Same steps as the January case, using the month-2 fields.
                    listPlanejamentos = listPlanejamentos.Where(x => x.IDAtividadeMes2 != null).ToList();
                    listPlanejamentos.ForEach(x =>
                    {
                        x.IDAtividadeParaMes = x.IDAtividadeMes2.Value;
                        x.AtividadeParaMes = x.AtividadeMes2Entidade;
                        x.QuantidadeParaMes = x.QuantidadeMes2.GetValueOrDefault();
                        x.RealizadaParaMes = x.listRealizadas.Where(r => r.Mes == Filtros.Mes && r.IDAtividade == x.IDAtividadeMes2).Count();
                    });
                    break;
                // The same pattern repeats for every remaining month, and only the field number
                // changes.
                case CRM.Entidades.enums.Meses.Marco:
                    listPlanejamentos = listPlanejamentos.Where(x => x.IDAtividadeMes3 != null).ToList();
                    listPlanejamentos.ForEach(x =>
                    {
                        x.IDAtividadeParaMes = x.IDAtividadeMes3.Value;
                        x.AtividadeParaMes = x.AtividadeMes3Entidade;
                        x.QuantidadeParaMes = x.QuantidadeMes3.GetValueOrDefault();
                        x.RealizadaParaMes = x.listRealizadas.Where(r => r.Mes == Filtros.Mes && r.IDAtividade == x.IDAtividadeMes3).Count();
                    });
                    break;
                case CRM.Entidades.enums.Meses.Abril:
                    listPlanejamentos = listPlanejamentos.Where(x => x.IDAtividadeMes4 != null).ToList();
                    listPlanejamentos.ForEach(x =>
                    {
                        x.IDAtividadeParaMes = x.IDAtividadeMes4.Value;
                        x.AtividadeParaMes = x.AtividadeMes4Entidade;
                        x.QuantidadeParaMes = x.QuantidadeMes4.GetValueOrDefault();
                        x.RealizadaParaMes = x.listRealizadas.Where(r => r.Mes == Filtros.Mes && r.IDAtividade == x.IDAtividadeMes4).Count();
                    });
                    break;
                case CRM.Entidades.enums.Meses.Maio:
                    listPlanejamentos = listPlanejamentos.Where(x => x.IDAtividadeMes5 != null).ToList();
                    listPlanejamentos.ForEach(x =>
                    {
                        x.IDAtividadeParaMes = x.IDAtividadeMes5.Value;
                        x.AtividadeParaMes = x.AtividadeMes5Entidade;
                        x.QuantidadeParaMes = x.QuantidadeMes5.GetValueOrDefault();
                        x.RealizadaParaMes = x.listRealizadas.Where(r => r.Mes == Filtros.Mes && r.IDAtividade == x.IDAtividadeMes5).Count();
                    });
                    break;
                case CRM.Entidades.enums.Meses.Junho:
                    listPlanejamentos = listPlanejamentos.Where(x => x.IDAtividadeMes6 != null).ToList();
                    listPlanejamentos.ForEach(x =>
                    {
                        x.IDAtividadeParaMes = x.IDAtividadeMes6.Value;
                        x.AtividadeParaMes = x.AtividadeMes6Entidade;
                        x.QuantidadeParaMes = x.QuantidadeMes6.GetValueOrDefault();
                        x.RealizadaParaMes = x.listRealizadas.Where(r => r.Mes == Filtros.Mes && r.IDAtividade == x.IDAtividadeMes6).Count();
                    });
                    break;
                case CRM.Entidades.enums.Meses.Julho:
                    listPlanejamentos = listPlanejamentos.Where(x => x.IDAtividadeMes7 != null).ToList();
                    listPlanejamentos.ForEach(x =>
                    {
                        x.IDAtividadeParaMes = x.IDAtividadeMes7.Value;
                        x.AtividadeParaMes = x.AtividadeMes7Entidade;
                        x.QuantidadeParaMes = x.QuantidadeMes7.GetValueOrDefault();
                        x.RealizadaParaMes = x.listRealizadas.Where(r => r.Mes == Filtros.Mes && r.IDAtividade == x.IDAtividadeMes7).Count();
                    });
                    break;
                case CRM.Entidades.enums.Meses.Agosto:
                    listPlanejamentos = listPlanejamentos.Where(x => x.IDAtividadeMes8 != null).ToList();
                    listPlanejamentos.ForEach(x =>
                    {
                        x.IDAtividadeParaMes = x.IDAtividadeMes8.Value;
                        x.AtividadeParaMes = x.AtividadeMes8Entidade;
                        x.QuantidadeParaMes = x.QuantidadeMes8.GetValueOrDefault();
                        x.RealizadaParaMes = x.listRealizadas.Where(r => r.Mes == Filtros.Mes && r.IDAtividade == x.IDAtividadeMes8).Count();
                    });
                    break;
                case CRM.Entidades.enums.Meses.Setembro:
                    listPlanejamentos = listPlanejamentos.Where(x => x.IDAtividadeMes9 != null).ToList();
                    listPlanejamentos.ForEach(x =>
                    {
                        x.IDAtividadeParaMes = x.IDAtividadeMes9.Value;
                        x.AtividadeParaMes = x.AtividadeMes9Entidade;
                        x.QuantidadeParaMes = x.QuantidadeMes9.GetValueOrDefault();
                        x.RealizadaParaMes = x.listRealizadas.Where(r => r.Mes == Filtros.Mes && r.IDAtividade == x.IDAtividadeMes9).Count();
                    });
                    break;
                case CRM.Entidades.enums.Meses.Outubro:
                    listPlanejamentos = listPlanejamentos.Where(x => x.IDAtividadeMes10 != null).ToList();
                    listPlanejamentos.ForEach(x =>
                    {
                        x.IDAtividadeParaMes = x.IDAtividadeMes10.Value;
                        x.AtividadeParaMes = x.AtividadeMes10Entidade;
                        x.QuantidadeParaMes = x.QuantidadeMes10.GetValueOrDefault();
                        x.RealizadaParaMes = x.listRealizadas.Where(r => r.Mes == Filtros.Mes && r.IDAtividade == x.IDAtividadeMes10).Count();
                    });
                    break;
                case CRM.Entidades.enums.Meses.Novembro:
                    listPlanejamentos = listPlanejamentos.Where(x => x.IDAtividadeMes11 != null).ToList();
                    listPlanejamentos.ForEach(x =>
                    {
                        x.IDAtividadeParaMes = x.IDAtividadeMes11.Value;
                        x.AtividadeParaMes = x.AtividadeMes11Entidade;
                        x.QuantidadeParaMes = x.QuantidadeMes11.GetValueOrDefault();
                        x.RealizadaParaMes = x.listRealizadas.Where(r => r.Mes == Filtros.Mes && r.IDAtividade == x.IDAtividadeMes11).Count();
                    });
                    break;
                // December uses the month-12 fields. Any change to the per-month steps has to be
                // made in all twelve cases to stay consistent.
                case CRM.Entidades.enums.Meses.Dezembro:
                    listPlanejamentos = listPlanejamentos.Where(x => x.IDAtividadeMes12 != null).ToList();
                    listPlanejamentos.ForEach(x =>
                    {
                        x.IDAtividadeParaMes = x.IDAtividadeMes12.Value;
                        x.AtividadeParaMes = x.AtividadeMes12Entidade;
                        x.QuantidadeParaMes = x.QuantidadeMes12.GetValueOrDefault();
                        x.RealizadaParaMes = x.listRealizadas.Where(r => r.Mes == Filtros.Mes && r.IDAtividade == x.IDAtividadeMes12).Count();
                    });
                    break;
            }

            // The remaining filters apply one after another, so they combine as AND. A filter left
            // null is skipped and does not narrow the list.
            if (Filtros.IDParceiro != null)
            {
                listPlanejamentos = listPlanejamentos.Where(x => x.IDParceiro == Filtros.IDParceiro).ToList();
            }
            if (Filtros.IDCultura != null)
            {
                listPlanejamentos = listPlanejamentos.Where(x => x.IDCultura == Filtros.IDCultura).ToList();
            }
            if (Filtros.IDDor != null)
            {
                listPlanejamentos = listPlanejamentos.Where(x => x.IDDor == Filtros.IDDor).ToList();
            }

            // This compares against the month-resolved activity id, so it matches the activity
            // planned for the selected month only, not one planned in other months.
            if (Filtros.IDAtividade != null)
            {
                listPlanejamentos = listPlanejamentos.Where(x => x.IDAtividadeParaMes == Filtros.IDAtividade).ToList();
            }
            // When a month case ran, this is a new list built by ToList, and the caller's list
            // keeps its original members.
            return listPlanejamentos;
        }

        void OvLV_Listagem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The row comes from the list view's adapter at the tapped position, and it is of the
            // modal-list item type, not the plan type handled above.
            var item = ObjectTypeHelper.Cast<POMarketingListaModalPlanejamento>(ovLV_Listagem.GetItemAtPosition(e.Position));
            Intent intent = new Intent(this, typeof(AtendimentoActivity));
            // The item travels as a JSON string under this extra key. The receiving activity has
            // to read it with the same key and deserialize it to the same type.
            intent.PutExtra("POMARKETINGLISTAMODALPLANEJAMENTO", JsonConvert.SerializeObject(item));
            // Request code 0 is not checked when the result comes back.
            StartActivityForResult(intent, 0);
        }

        /// <summary>
        /// Neither requestCode nor resultCode is checked, so any return from a started activity
        /// triggers a reload, including a cancelled one.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // PreencherTela is awaited inside a lambda run on the UI thread, so the reload's
            // screen updates happen on that thread.
            RunOnUiThread(async () => await PreencherTela());
        }
    }
}
